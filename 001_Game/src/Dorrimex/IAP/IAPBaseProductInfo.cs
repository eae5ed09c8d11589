/*
 * Describes a product for in-app purchase setup: store ID, display text, item fields and how it is
 * billed.
 */
using UnityEngine;

namespace Dorrimex.IAP
{
    /// <summary>
    /// Billing kind of a product; IAPBaseProductInfo defaults to Repurchase.
    /// </summary>
    public enum IAPPayType
    {
        /// <summary>
        /// 每次讀取都需要付錢
        /// </summary>
        Repurchase,

        /// <summary>
        /// 買了一次就永遠貼完為止，例如廣告清除
        /// </summary>
        NonConsumable,
    }

    /// <summary>
    /// Serializable so that Unity can edit and store lists of products; Discount defaults to 1.
    /// </summary>
    [System.Serializable]
    public class IAPBaseProductInfo
    {
        public string ProductID;
        public string ProductName;
        public string ProductDesc;

        public int Amount;
        public string ItemKey;
        public int Value;

        public int Reward;

        public IAPPayType PayType = IAPPayType.Repurchase;
        public float Discount = 1;
    }
}
