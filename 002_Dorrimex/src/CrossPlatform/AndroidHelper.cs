/*
 * Calls methods on a Java singleton of an Android plugin: the constructor fetches the instance
 * through the class's static getter, and Invoke calls a method on it by name. Only an Android
 * device build talks to Java; any other build logs the call and does nothing.
 */
using UnityEngine;

namespace Dorrimex.CrossPlatform
{
    public class AndroidHelper
    {
        private readonly string _className;
#if UNITY_ANDROID && !UNITY_EDITOR
        private readonly AndroidJavaObject _instance;
#endif

        public AndroidHelper(string className, string instanceGetter)
        {
            _className = className;
#if UNITY_ANDROID && !UNITY_EDITOR
            using (var cls = new AndroidJavaClass(className))
            {
                _instance = cls.CallStatic<AndroidJavaObject>(instanceGetter);
            }
#endif
        }

        public void Invoke(string methodName, params object[] args)
        {
#if UNITY_ANDROID && !UNITY_EDITOR
            _instance.Call(methodName, args);
#else
            Debug.Log("[AndroidHelper]\t" + _className + "." + methodName + " : not an Android device build, skipped");
#endif
        }
    }
}
