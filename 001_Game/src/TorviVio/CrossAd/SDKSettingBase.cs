/*
 * A settings asset of the SDK, loaded once from Resources under its type name.
 */
using UnityEngine;

namespace TorviVio.CrossAd
{
    public class SDKSettingBase<T> : ScriptableObject where T : SDKSettingBase<T>
    {
        private static T _ins;

        public static T Ins
        {
            get
            {
                if (_ins == null)
                {
                    _ins = Resources.Load<T>(typeof(T).Name);
                }
                return _ins;
            }
        }
    }
}
