/*
 * The store contract shared by every platform layer. Init takes the products to sell, keeps them
 * by product ID and reports through the callback whether the store is ready; no store answers
 * a purchase here, so nothing is ever granted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dorrimex.IAP
{
    public class IAPBase
    {
        /// <summary>
        /// Products given to Init, by ProductID.
        /// </summary>
        public Dictionary<string, IAPBaseProductInfo> Products { get; private set; }

        public virtual void Init(IAPInitInfo info, Action<bool> callback)
        {
            Products = new Dictionary<string, IAPBaseProductInfo>();
            foreach (var p in info.Products)
            {
                Products[p.ProductID] = p;
            }
            Debug.Log("[IAP]\tInit " + GetType().Name + " : " + Products.Count + " products");
            callback(Products.Count > 0);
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
