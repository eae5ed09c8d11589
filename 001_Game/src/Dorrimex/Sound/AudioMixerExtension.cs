/*
 * Maps a 0–1 volume linearly onto the mixer parameter named after the group plus "Volume", from
 * -80 dB at 0 to 0 dB at 1, and reads it back with the inverse.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Dorrimex.Sound
{
    public static class AudioMixerExtension
    {
        public static void SetVolume(this AudioMixer mixer, string groupName, float volume)
        {
            volume = Mathf.Clamp01(volume);
            mixer.SetFloat(groupName + "Volume", Mathf.Lerp(-80f, 0f, volume));
        }

        public static float GetVolume(this AudioMixer mixer, string groupName)
        {
            var volume = -1f;
            mixer.GetFloat(groupName + "Volume", out volume);
            // Inverse of SetVolume: -40 dB gives 1 - (-40 / -80) = 0.5, the value SetVolume(0.5)
            // wrote.
            volume = 1f - volume / -80f;
            return volume;
        }
    }
}
