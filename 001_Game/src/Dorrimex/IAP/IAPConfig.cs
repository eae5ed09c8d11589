/*
 * The store settings: the products on sale and the Google Play keys. Ins loads the shared copy
 * from Resources under "IAPConfig" the first time it is read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dorrimex.IAP
{
    public class IAPConfig : ScriptableObject
    {
        private static IAPConfig _ins;

        public static IAPConfig Ins
        {
            get
            {
                if (_ins == null)
                {
                    _ins = Resources.Load<IAPConfig>("IAPConfig");
                }
                return _ins;
            }
        }

        public string AppID;
        public string Base64EncodedPublicKey;
        public List<IAPBaseProductInfo> Products = new List<IAPBaseProductInfo>();
    }
}
