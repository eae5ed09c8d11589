/*
 * Audio player reached through SfxManager.Ins. On each scene load it finds the scene's
 * AudioListener, replaces that object's AudioSources with one source per channel routed to the
 * matching mixer group, and rebuilds the lookups from sound type to source and to group. Volumes
 * go to exposed mixer parameters through AudioMixerExtension. One-shot requests are counted per
 * clip name until the end of the frame, so a clip asked for several times in one frame plays once.
 * Background music fades through coroutines, and the handles of PauseBGM's fade-out and delayed
 * stop are kept so a later PlayBGM can cancel them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Dorrimex.Util;
using Dorrimex;
using UnityEngine.SceneManagement;

namespace Dorrimex.Sound
{
    public class SfxManager : MonoSingleton<SfxManager>
    {
        public AudioMixer Mixer;
        public AudioMixerGroup BGMGroup;
        public AudioMixerGroup BGSGroup;
        public AudioMixerGroup SEGroup;
        public AudioMixerGroup MEGroup;
        public AudioMixerGroup VoiceGroup;
        /// <summary>
        /// These sources stay null until a scene load finds an AudioListener, and each later load
        /// replaces them.
        /// </summary>
        public AudioSource BGMSource { get; private set; }
        public AudioSource BGSSource { get; private set; }
        public AudioSource SESource { get; private set; }
        public AudioSource MESource { get; private set; }
        public AudioSource VoiceSource { get; private set; }
        public AudioListener Listener { get; private set; }
        /// <summary>
        /// Only the SfxEnum overload of PlayBGM sets this, so clips played directly leave it
        /// unchanged; it starts at the enum's default value.
        /// </summary>
        public SfxEnum CurrentBgm { get; private set; }
        protected Dictionary<SfxType, AudioSource> AudioSources = new Dictionary<SfxType, AudioSource>();
        protected Dictionary<SfxType, AudioMixerGroup> AudioMixerGroups = new Dictionary<SfxType, AudioMixerGroup>();
        /// <summary>
        /// For each clip name, the number of ChoosePlay requests still waiting for their
        /// end-of-frame callback.
        /// </summary>
        private Dictionary<string, int> ClipDic = new Dictionary<string, int>();
        private Coroutine _bgmFadeOut, _bgmStop;

        protected override void Awake()
        {
            base.Awake();
            // The handler is removed again in OnDestroy, so a destroyed manager is not called on
            // later scene loads.
            SceneManager.sceneLoaded += OnSceneLoaded;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            Refresh();
        }

        private void Refresh()
        {
            // Sources are put on the listener's GameObject. When the scene has no listener, the
            // sources and lookups from the previous scene are kept.
            Listener = FindObjectOfType<AudioListener>();
            if (Listener == null) return;

            // Removes the sources from an earlier call, so a listener that lives on across scenes
            // does not gather a new set of five on every load.
            foreach (var item in Listener.gameObject.GetComponents<AudioSource>())
            {
                Destroy(item);
            }

            BGMSource = Listener.gameObject.AddComponent<AudioSource>();
            BGSSource = Listener.gameObject.AddComponent<AudioSource>();
            SESource = Listener.gameObject.AddComponent<AudioSource>();
            MESource = Listener.gameObject.AddComponent<AudioSource>();
            VoiceSource = Listener.gameObject.AddComponent<AudioSource>();

            BGMSource.outputAudioMixerGroup = BGMGroup;
            BGSSource.outputAudioMixerGroup = BGSGroup;
            SESource.outputAudioMixerGroup = SEGroup;
            MESource.outputAudioMixerGroup = MEGroup;
            VoiceSource.outputAudioMixerGroup = VoiceGroup;

            // Clearing first matters because Dictionary.Add throws on a key that is already there,
            // which would happen on the second scene load.
            AudioSources.Clear();
            // Master has no source or group of its own. It shares the BGM ones, so
            // GetSource(SfxType.Master) returns the music source.
            AudioSources.Add(SfxType.Master, BGMSource);
            AudioSources.Add(SfxType.BGM, BGMSource);
            AudioSources.Add(SfxType.BGS, BGSSource);
            AudioSources.Add(SfxType.SE, SESource);
            AudioSources.Add(SfxType.ME, MESource);
            AudioSources.Add(SfxType.Voice, VoiceSource);

            AudioMixerGroups.Clear();
            AudioMixerGroups.Add(SfxType.Master, BGMGroup);
            AudioMixerGroups.Add(SfxType.BGM, BGMGroup);
            AudioMixerGroups.Add(SfxType.BGS, BGSGroup);
            AudioMixerGroups.Add(SfxType.SE, SEGroup);
            AudioMixerGroups.Add(SfxType.ME, MEGroup);
            AudioMixerGroups.Add(SfxType.Voice, VoiceGroup);
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException when no Refresh has filled the lookups yet.
        /// </summary>
        public AudioMixerGroup GetGroup(SfxType type)
        {
            return AudioMixerGroups[type];
        }
        public AudioSource GetSource(SfxType type)
        {
            return AudioSources[type];
        }
        public void SetVolume(float volume)
        {
            // Writes the mixer parameter "MasterVolume".
            Mixer.SetVolume("Master", volume);
        }
        public float GetVolume()
        {
            return Mixer.GetVolume("Master");
        }
        public void SetVolume(SfxType type,float volume)
        {
            // The parameter name comes from type.ToString(), so SfxType.BGM reads and writes
            // "BGMVolume". Each type used here needs an exposed parameter with that name.
            Mixer.SetVolume(type.ToString(), volume);
        }
        public float GetVolume(SfxType type)
        {
            return Mixer.GetVolume(type.ToString());
        }
        public void PlayOneShot(SfxEnum sound, float singleVolume = 1f)
        {
            // The enum name doubles as the Resources path, and the sound plays on the SE channel.
            PlayOneShot(SfxType.SE, sound.ToString(), singleVolume);
        }
        public void PlayOneShot(string soundName, float singleVolume = 1)
        {
            PlayOneShot(SfxType.SE, soundName, singleVolume);
        }
        public void PlayOneShot(SfxType type, SfxEnum sound, float singleVolume = 1f)
        {
            PlayOneShot(type, sound.ToString(), singleVolume);
        }
        public void PlayOneShot(SfxType type, string soundName, float singleVolume = 1)
        {
            // The clip is loaded by name from Resources on every call. A name that loads nothing
            // is dropped without any message.
            var clip= Resources.Load<AudioClip>(soundName);
            if (clip == null) return;
            ChoosePlay(type, clip, singleVolume);
        }
        public void PlayOneShot(SfxType type, AudioClip clip, float singleVolume = 1)
        {
            if (clip == null) return;
            ChoosePlay(type, clip, singleVolume);
        }
        private void ChoosePlay(SfxType type, AudioClip clip, float singleVolume = 1)
        {
            // Three calls in a frame count 1, 2, 3 and the callbacks bring it to 2, 1, 0; only the
            // one reaching 0 plays.
            if (!ClipDic.ContainsKey(clip.name))
            {
                // The key is the clip name, so different clips that share a name are counted
                // together.
                ClipDic.Add(clip.name, 1);
            }
            else
            {
                ClipDic[clip.name]++;
            }
            this.ExecuteEndOfFrame(() =>
            {
                ClipDic[clip.name]--;
                if (ClipDic[clip.name] < 1)
                {
                    AudioSources[type].PlayOneShot(clip, singleVolume);
                }
            });
        }

        public void PlayBGM(SfxEnum bgm, bool loop = true, float inTime = 1f)
        {
            // A change of track starts fading the old one out over half the fade-in time; the new
            // clip then takes the source at once and cancels that fade-out and its stop. Asking
            // for the same track just restarts it.
            if (bgm!=CurrentBgm)
            {
                CurrentBgm = bgm;
                PauseBGM(inTime / 2f);
            }
            // This overload always fades in to full volume. Only the AudioClip overload takes a
            // target volume.
            AudioClip clip = Resources.Load<AudioClip>(bgm.ToString());

            if (clip == null) return;

            PlayBGM(clip, loop, inTime, 1f);
        }


        public void PlayBGM(AudioClip clip, bool loop, float inTime = 1f, float targetVolume = 1f)
        {
            if (clip == null) return;

            // A pending PauseBGM would otherwise fade out and stop the clip started here.
            if (_bgmStop != null)
            {
                StopCoroutine(_bgmFadeOut);
                StopCoroutine(_bgmStop);
            }
            // Assigning and calling Play restarts the track from its start, even when it is the
            // same clip.
            BGMSource.clip = clip;
            BGMSource.loop = loop;
            BGMSource.Play();
            // The volume drops to silence first, so every start, restarts included, fades in from
            // 0 to the target.
            SetVolume(SfxType.BGM, 0f);
            StartCoroutine(_BGMFade(inTime, targetVolume));
        }
        public void PauseBGM(float outTime = 1f)
        {
            // Both handles are stored so that PlayBGM can stop the fade-out and the delayed Stop
            // before they reach a newly started clip.
            _bgmFadeOut = StartCoroutine(_BGMFade(outTime, 0f));
            _bgmStop = this.ExecuteDelay(() =>
            {
                BGMSource.Stop();
            }, outTime, true);
        }

        /// <summary>
        /// Moves the BGM mixer volume from its current value to targetValue over time seconds, one
        /// step per frame.
        /// </summary>
        private IEnumerator _BGMFade(float time, float targetValue)
        {
            // The fade starts from the mixer's current level, so a fade that takes over from an
            // interrupted one carries on from where it stopped.
            float value = GetVolume(SfxType.BGM);
            float diff = targetValue - value;

            // The loop runs while the volume is still short of the target in the fade's direction,
            // so it fades both up and down.
            while (Mathf.Sign(diff) * (targetValue-value) > 0.000001f)
            {
                // Each frame covers its share of diff, so the fade takes time seconds.
                value += diff * Time.unscaledDeltaTime / time;
                // Unscaled time keeps fades running while Time.timeScale is 0. For example, from 0
                // to 1 with time 1 at 60 fps, each step adds about 0.0167, so the fade takes about
                // 60 frames.
                SetVolume(SfxType.BGM, value);
                yield return null;
            }

            // The last step can overshoot the target, so the exact target is written once the loop
            // ends.
            value = targetValue;
            SetVolume(SfxType.BGM, value);
        }
    }

    /// <summary>
    /// Shortcuts that send a clip to SfxManager.Ins on a chosen channel.
    /// </summary>
    public static class AudioClipExtension
    {
        public static void PlaySE(this AudioClip audioClip, float singleVolume = 1f)
        {
            SfxManager.Ins.PlayOneShot(SfxType.SE, audioClip, singleVolume);
        }
        public static void PlayME(this AudioClip audioClip, float singleVolume = 1f)
        {
            SfxManager.Ins.PlayOneShot(SfxType.ME, audioClip, singleVolume);
        }
        public static void PlayVoice(this AudioClip audioClip, float singleVolume = 1f)
        {
            SfxManager.Ins.PlayOneShot(SfxType.Voice, audioClip, singleVolume);
        }
        public static void PlayOneShot(this AudioClip audioClip, SfxType type, float singleVolume = 1f)
        {
            SfxManager.Ins.PlayOneShot(type, audioClip, singleVolume);
        }
        /// <summary>
        /// Always fades in to full volume.
        /// </summary>
        public static void PlayBGM(this AudioClip audioClip, bool loop = true, float inTime = 1f)
        {
            SfxManager.Ins.PlayBGM(audioClip, loop, inTime, 1f);
        }
  
    }
}
