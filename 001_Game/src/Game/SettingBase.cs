/*
 * Base for settings assets loaded from Resources under Setting/, named after the concrete type,
 * with an A/B-test variant tried first when playing with A/B testing enabled. Reload clears the
 * field and reruns Init.
 */
namespace Game
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class SettingBase<T> : ScriptableObject where T : SettingBase<T>
	{
		protected static T Instance;

		public static T Ins
		{
			get
			{
				// Calls Load on every access, overwriting Instance rather than returning a cached
				// value.
				Instance = Load(typeof(T).Name);
				return Instance;
			}
		}

		public virtual IEnumerator Init()
		{
			yield return null;
		}

		public static T Load(string fileName)
		{
			T file = null;
			if (Application.isPlaying && GameClient.Client.Config.EnableABTest)
			{
				//load ab test
				file = Resources.Load<T>("Setting/" + fileName + "_" + GameClient.ClientABTest.Version);
			}
			// Covers play outside A/B testing and a missing variant asset.
			if (file == null)
			{
				file = Resources.Load<T>("Setting/" + fileName);
			}
			return file;
		}

		public static void Unload()
		{
			Instance = null;
		}

		public static void Reload()
		{
			Unload();
			// Init runs as a coroutine on the client singleton, so derived data is rebuilt over
			// frames, not immediately.
			MonoSingleton<GameClient.Client>.Ins.StartCoroutine(Ins.Init());
		}
	}
}
