/*
 * Creates the store layer for the running platform once and keeps it in Instance, as ADManager
 * does for ads: the App Store on iOS, Google Play elsewhere. Each store sets itself up from
 * IAPConfig when it is constructed.
 */
using UnityEngine;

namespace Dorrimex.IAP
{
    public static class IAPManager
    {
        public static IAPBase Instance { get; private set; }

        public static void Init()
        {
            Debug.Log("[IAP]\tIAP Init.");
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Instance = new IAPAppStore();
            }
            else
            {
                Instance = new IAPGooglePlay();
            }
        }
    }
}
