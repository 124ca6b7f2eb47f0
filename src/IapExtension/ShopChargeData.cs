/*
 * Holds one shop product; the first four properties come from the IAP CSV, and ShopChargeManager
 * derives ProductType, ProductIcon and Tag.
 */
using System;

namespace IapExtension
{
    public class ShopChargeData
    {
        public int Index { get; set; }
        public string PayCode { get; set; }
        public string ProductName { get; set; }
        public float ProductCost { get; set; }
        public ProductType ProductType { get; set; }
        public string ProductIcon { get; set; }
        public string Tag { get; set; }
    }
}
