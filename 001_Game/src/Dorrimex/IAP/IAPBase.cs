/*
 * The store contract shared by every platform layer. Init takes the products to sell, logs how
 * many there are and reports through the callback whether the store is ready; no store answers
 * a purchase here, so nothing is ever granted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dorrimex.IAP
{
    public class IAPBase
    {
        public virtual void Init(IAPInitInfo info, Action<bool> callback)
        {
            Debug.Log("[IAP]\tInit " + GetType().Name + " : " + info.Products.Count + " products");
            callback(info.Products.Count > 0);
        }
    }

    /// <summary>
    /// What Init needs to set up the store.
    /// </summary>
    [Serializable]
    public class IAPInitInfo
    {
        public List<IAPBaseProductInfo> Products = new List<IAPBaseProductInfo>();
    }
}
