/*
 * Fills one shop table row from a ShopChargeData and buys that product when the row's button is
 * clicked. Configure keeps the data for CellButtonClick and skips any label left unassigned.
 */
using System;

using UnityEngine;


namespace IapExtension
{
    public class ShopChargePopupCell : UITableCellEx
    {
        public UILabel nameLabel;
        public UILabel descLabel;
        public UILabel costLabel;
        public UILabel amountLabel;
        public UILabel timeLeftLabel;
        public UITexture iconTexture;

        private ShopChargeData _data;

        private void Start()
        {
        }

        private void Update()
        {
        }


        public override void Configure(object theData)
        {
            // Throws InvalidCastException if the table passes anything other than a
            // ShopChargeData.
            ShopChargeData data = (ShopChargeData) theData;
            _data = data;

            if (nameLabel != null)
            {
                nameLabel.text = data.ProductName;
            }
            if (descLabel != null)
            {
            }
            if (costLabel != null)
            {
                costLabel.text = ShopChargeManager.GetRmbString(data.ProductCost);
            }
            if (amountLabel != null)
            {
            }
            if (iconTexture != null && !string.IsNullOrEmpty(data.ProductIcon))
            {
                // Loads, for example, Constants.PATH_PRODUCT_ICON + "gem3", using the name set in
                // ShopChargeManager.ProcessShopChargeDatas.
                iconTexture.mainTexture = Resources.Load<Texture2D>(Constants.PATH_PRODUCT_ICON + data.ProductIcon);
            }
            if (timeLeftLabel != null)
            {
                if (data.ProductType == ProductType.Theme)
                {
                    DateTime expireDate = Singleton<ShopChargeManager>.Instance.GetExpireDateForTheme(data.Tag);
                    TimeSpan left = expireDate - DateTime.Now;
                    // Partial days round up: 2.5 days left shows 3, and half a day shows 1. An
                    // expired or never-bought theme, whose expiry reads as now, gives 0 and hides
                    // the label.
                    int day = left.Ticks > 0 ? left.Days + 1 : 0;

                    if (day > 0)
                    {
                        NGUITools.SetActive(timeLeftLabel.gameObject, true);
                        timeLeftLabel.text = string.Format(Constants.STRING_TIME_LEFT, day);
                    }
                    else
                    {
                        NGUITools.SetActive(timeLeftLabel.gameObject, false);
                    }
                }
                else
                {
                    NGUITools.SetActive(timeLeftLabel.gameObject, false);
                }
            }
        }

        public void CellButtonClick()
        {
            // Only starts billing; the product is granted later, when ShopChargeManager receives
            // the billing result.
            Singleton<ShopChargeManager>.Instance.BuyProduct(_data);
        }
    }
}
