/*
 * Creates the store layer for the running platform once: the App Store on iOS, Google Play
 * elsewhere. Each store sets itself up from IAPConfig when it is constructed.
 */
using UnityEngine;

namespace Dorrimex.IAP
{
    public static class IAPManager
    {
        public static void Init()
        {
            Debug.Log("[IAP]\tIAP Init.");
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                new IAPAppStore();
            }
            else
            {
                new IAPGooglePlay();
            }
        }
    }
}
