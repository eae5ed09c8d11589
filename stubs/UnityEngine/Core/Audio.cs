// Stand-in for Unity's audio: AudioSource plays nothing aloud but keeps its state; AudioMixer keeps its parameters.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, playOnAwake = true;
		public AudioMixerGroup outputAudioMixerGroup;
		double _startedAt = -1;

		// Audio runs on unscaled time, as it does in Unity.
		public bool isPlaying => _startedAt >= 0 && clip != null && (loop || Time._unscaled - _startedAt < clip.length);
		public void Play() { _startedAt = Time._unscaled; }
		public void Stop() { _startedAt = -1; }
		// A one-shot leaves the source's own clip and state alone. Stand-in record: its clips, in order.
		public readonly List<AudioClip> OneShots = new List<AudioClip>();
		public void PlayOneShot(AudioClip clip, float volumeScale) { OneShots.Add(clip); }

		void OnEnable() { if (playOnAwake && clip != null && _startedAt < 0) Play(); }
		internal override void Describe(System.Text.StringBuilder sb) { if (isPlaying) sb.Append(" playing=").Append(clip.name); }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> _params = new Dictionary<string, float>();
		public bool SetFloat(string name, float value) { _params[name] = value; return true; }
		public bool GetFloat(string name, out float value) { _params.TryGetValue(name, out value); return true; }
	}

	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer { get; internal set; }
	}
}
