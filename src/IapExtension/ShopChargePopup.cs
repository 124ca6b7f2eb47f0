/*
 * Shows the shop product list in a UITableEx. Configure loads the rows, and the table is refreshed
 * each time the popup finishes showing and whenever ShopChargeManager reports a theme change; its
 * cells are cleared after hiding.
 */
using System.Collections.Generic;

using UnityEngine;

namespace IapExtension
{
    public class ShopChargePopup : PopupBase
    {
        public UITableEx table;

        private void Start()
        {
            // Unsubscribed in OnDestroy, so the manager's event stops calling this popup once it
            // is destroyed.
            Singleton<ShopChargeManager>.Instance.OnThemeChangedEvent += HandleOnThemeChangedEvent;
        }

        private void OnDestroy()
        {
            if (Singleton<ShopChargeManager>.Instance != null)
            {
                Singleton<ShopChargeManager>.Instance.OnThemeChangedEvent -= HandleOnThemeChangedEvent;
            }
        }


        public void Configure(List<ShopChargeData> shopChargeDatas)
        {
            // Null or empty input leaves the table as it was.
            if (shopChargeDatas == null || shopChargeDatas.Count == 0)
            {
                return;
            }

            List<object> list = new List<object>();
            foreach (ShopChargeData data in shopChargeDatas)
            {
                list.Add(data);
            }

            table.Configure(list);
        }


        public void UpdateUI()
        {
            table.UpdateTable();
        }


        protected override void OnPopupFinishedShowing()
        {
            UpdateUI();
        }

        protected override void OnPopupFinishedHiding()
        {
            table.ClearCells();
        }


        private void HandleOnThemeChangedEvent(string themeName)
        {
            UpdateUI();
        }
    }
}
