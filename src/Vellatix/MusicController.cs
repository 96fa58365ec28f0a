/*
 * Plays background music that survives scene loads: a looping basement clip plus overlay clips,
 * each on its own AudioSource keyed by clip name. Overlays are faded in and out by coroutines or
 * fired once on the next beat. The static allowed and volume settings are cached from PlayerPrefs,
 * saved on change and broadcast through events, and every enabled instance responds by re-fading
 * its looping overlays. Each overlay's requested volume is kept unscaled in _volumes and
 * multiplied by the master volume whenever it is applied.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Vellatix;
using Vellatix.Duels;

namespace Vellatix
{
    public class MusicController : MonoBehaviour
    {
        public static event Action<bool> AllowedChanged;
        public static event Action<float> VolumeChanged;

        private const string EnabledKey = "com.fennerel.music_controller_allowed";
        private const string VolumeKey = "com.fennerel.music_controller_volume";
    
        private const bool DefaultAllowed = true;
        private const float MaxVolume = 1;
    
        private static bool? _allowed;
        private static float? _volume;

        [SerializeField] private AudioClip _basement;
        [SerializeField] private AudioClip[] _overlays; 
    
        private static MusicController _instance;
        private AudioSource _basementSource;

        /// <summary>
        /// Length of one beat in seconds of the basement track; PlayOneShot aligns one-shots to
        /// multiples of it.
        /// </summary>
        private float _beat = 0.6315789f;
    
        private Dictionary<string, AudioSource> _sources = new Dictionary<string, AudioSource>();
        private Dictionary<string, float> _volumes = new Dictionary<string, float>();
        /// <summary>
        /// Holds the running fade coroutine per overlay, so a new fade can stop the old one.
        /// </summary>
        private Dictionary<string, Coroutine> _actions = new Dictionary<string, Coroutine>();

        public static bool allowed
        {
            get
            {
                if (_allowed == null)
                {
                    // Read once from PlayerPrefs and cached; music is allowed by default.
                    _allowed = PlayerPrefs.GetInt(EnabledKey, (DefaultAllowed ? 1 : 0) ) > 0;
                }

                return _allowed.Value;
            }
            set
            {
                if (allowed == value) return;
            
                _allowed = value;
                PlayerPrefs.SetInt(EnabledKey, _allowed.Value ? 1 : 0);
                CommonUtils.SafeInvoke(AllowedChanged, _allowed.Value);
            }
        }

        public static float volume
        {
            get
            {
                // While music is disallowed, the effective volume is 0 whatever is stored.
                if (!allowed) return 0f;
            
                if (_volume == null)
                {
                    _volume = Mathf.Clamp(PlayerPrefs.GetFloat(VolumeKey, 1), 0f, MaxVolume);
                }

                return _volume.Value;
            }
            set
            {
                var saveVolume = Mathf.Clamp(value, 0f, MaxVolume);
                // A change smaller than 0.01 against the current effective volume is ignored: it
                // is neither saved nor broadcast.
                if (Mathf.Abs(saveVolume - volume) < 0.01f) return;
                _volume = saveVolume;
                PlayerPrefs.SetFloat(VolumeKey, saveVolume);
                CommonUtils.SafeInvoke(VolumeChanged, _volume.Value);
            }
        }

        public static MusicController instance { get { return _instance; } }

        private void Awake()
        {
            Debug.Log("MusicController", this);

            // A later controller destroys itself at once, so the first one, kept across scenes,
            // stays the only instance.
            if (_instance)
            {
                DestroyImmediate(gameObject);
                Debug.Log("MusicController destroy", this);
                return;
            }

            _instance = this;

            DontDestroyOnLoad(gameObject);

            foreach (var clip in _overlays.SelectNotNull())
            {
                var source = gameObject.AddComponent<AudioSource>();
                source.clip = clip;
                source.playOnAwake = false;
                source.volume = 0f;
                source.loop = true;
            
                // Keys are clip names, so two overlay clips with the same name make Dictionary.Add
                // throw.
                _sources.Add(clip.name, source);
                _volumes.Add(clip.name, 0f);
            }

            _basementSource = gameObject.AddComponent< AudioSource>();
        
            _basementSource.clip = _basement;
            _basementSource.volume = volume * 0.5f;
        
            _basementSource.loop = true;
            _basementSource.Play();
        }

        private void OnEnable()
        {
            AllowedChanged += MusicControllerOnAllowedChanged;
            VolumeChanged += OnVolumeChanged;
        }

        private void OnDisable()
        {
            AllowedChanged -= MusicControllerOnAllowedChanged;
            VolumeChanged -= OnVolumeChanged;
        }

        private void UpdateVolumes(float duration)
        {
            Debug.Log("Update volumes");

            if (!_basementSource)
            {
                Debug.LogError("No _basement source", this);
            }

            _basementSource.volume = volume;
        
            // Re-applies each looping overlay's stored unscaled volume, so it is rescaled by the
            // new master volume; one-shots playing with loop off are skipped.
            foreach (var overlayName in _sources.Keys)
            {
                var source = _sources[overlayName];
                if (!source.loop) continue;
                Volume(overlayName, _volumes[overlayName], duration);
            }
        }

        private void OnVolumeChanged(float f)
        {
            UpdateVolumes(0.5f);
        }

        private void MusicControllerOnAllowedChanged(bool b)
        {
            UpdateVolumes(0.5f);
        }
    
        /// <summary>
        /// Fades every looping overlay to zero, which also sets its stored volume to zero.
        /// </summary>
        public void MuteAll(float duration = 0)
        {
            Debug.Log("Mute all");

            foreach (var overlayName in _sources.Keys)
            {
                var source = _sources[overlayName];
                if(!source.loop) continue;
                Volume(overlayName, 0, duration);
            }
        }

        public void Volume(string overlayName, float volume, float duration = 0)
        {
            duration = 1.5f;
            if (!gameObject.active) return;
            if(!_sources.ContainsKey(overlayName)) return;
        
            Coroutine action;
            // Any fade already running for this overlay is stopped, so the two do not fight over
            // the volume.
            if (_actions.TryGetValue(overlayName, out action) && action != null)
            {
                StopCoroutine(action);
                _actions.Remove(overlayName);
            }

            _actions[overlayName] = StartCoroutine(C_Volume(overlayName, volume, duration));
        }

        public void PlayOneShot(string overlayName, float volume)
        {
            if (!_sources.ContainsKey(overlayName)) return;

            // Stores the requested volume but plays the clip scaled by the master volume, with
            // looping off so that UpdateVolumes and MuteAll skip it.
            _volumes[overlayName] = volume;

            AudioSource audioSource = _sources[overlayName];
            audioSource.Stop();

            audioSource.loop = false;
            audioSource.volume = volume * MusicController.volume;

            // Delay to the next beat boundary of the basement track. At basement time 1.0 s,
            // ceil(1.0 / 0.6315789) gives 2 beats, so delta = 1.2631578 − 1.0 ≈ 0.263 s; exactly
            // on a beat it gives 0.
            var delta = Mathf.Ceil(_basementSource.time / _beat) * _beat -  _basementSource.time;
            double start = AudioSettings.dspTime + delta;
            Debug.Log("Music Play shot " + overlayName + "start:" + start + "delta:" + delta);
        
            audioSource.time = 0;
            audioSource.PlayDelayed(delta);
        }

        private IEnumerator C_Volume(string overlayName, float volume, float duration = 0f)
        {
            _volumes[overlayName] = volume;
        
            volume *= MusicController.volume;
        
            // If the source is already at the scaled target, the fade ends immediately without
            // touching playback.
            if (Mathf.Abs(_sources[overlayName].volume - volume) < Mathf.Epsilon)
            {
                yield break;
            }
        
            var source = _sources[overlayName];

            var time = 0f;
            var start = _sources[overlayName].volume;

            // The overlay's playback position is set to the basement position wrapped to the
            // overlay's length, keeping the layers in step.
            source.time = _basementSource.time % source.clip.length;
        
            if (!source.isPlaying)
                source.Play();
        
            while (time < duration)
            {
                // Linear fade from the starting volume; a duration of 0 skips the loop, and the
                // volume jumps straight to the target below.
                source.volume = Mathf.Lerp(start, volume, (time / duration));
                if (source.volume > 0.01f)
                {
                    source.loop = true;
                }
                time += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        
            source.volume = volume;
            source.loop = true;

            // A fade that ends near silence stops the source; the next fade starts it again with
            // Play.
            if (source.volume < 0.01f)
            {
                source.Stop();
            }

            // Clears the bookkeeping, so a later Volume call does not try to stop a finished
            // coroutine.
            _actions.Remove(overlayName);
        }
    }
}
