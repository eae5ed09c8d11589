/*
 * Sets up the ad SDK: Init creates a hidden GameObject that survives scene loads, attaches an
 * ADAdMob component to it, stores that component in Instance and initializes it.
 */
namespace Dorrimex.AD
{
	using UnityEngine;

	public class ADManager
	{
		/// <summary>
		/// Stays null until Init has run.
		/// </summary>
		public static ADBase Instance
		{
			get; private set;
		}

		public static void Init()
		{
			ADDebug.Log("AD Init.");
			CreateSdkInstance();
		}

        private static void CreateSdkInstance()
        {
            var go = new GameObject("ADManager");
            GameObject.DontDestroyOnLoad(go);
            go.hideFlags = HideFlags.HideInHierarchy;
            ADDebug.Log("AD AdMob.");
            Instance = go.AddComponent<ADAdMob>();
            Instance.Init(ADConfig.Ins.AppID);
        }
	}
}
