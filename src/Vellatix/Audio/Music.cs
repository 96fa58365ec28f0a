#if UNITY_5 || UNITY_2017_1_OR_NEWER || UNITY_4_3

using System;
using UnityEngine;

namespace Vellatix {
	/// <summary>
	/// Provides smooth audio transition
	/// </summary>
	public class Music : MonoBehaviour {
		public static event Action<bool> EnableChanged;

		public static event Action<float> VolumeChanged;

		private const string EnabledKey = "com.fennerel.music_enabled";

		private const string VolumeKey = "com.fennerel.music_volume";

		private static bool? _enabled;

		private static float? _volume;

		private static Music _instance;

		[SerializeField]
		private bool _defaultEnabled = true;

		[SerializeField]
		private float _maxVolume = 0.95f;

		[SerializeField]
		private float _defaultVolume = 0.4f;

		[SerializeField]
		private float _changeTime = 1f;

		[SerializeField]
		private AudioSource _currentAudio;

		[SerializeField]
		private AudioSource _prevAudio;

		private SmoothValue _currentVolume;

		private SmoothValue _prevVolume;

		//==================================================
		// PROPERTIES
		//==================================================

		public static bool allowed {
			get {
				_enabled = _enabled ?? (PlayerPrefs.GetInt(EnabledKey, instance._defaultEnabled ? 1 : 0) > 0);
				return _enabled.Value;
			}
			set {
				if (allowed == value) {
					return;
				}
				_enabled = value;
				PlayerPrefs.SetInt(EnabledKey, value ? 1 : 0);
				instance._currentVolume.ChangeTo(value ? volume : 0f, instance._changeTime);
				if (EnableChanged != null) {
					EnableChanged(value);
				}
			}
		}

		public static float volume {
			get {
				if (!allowed) {
					return 0f;
				}
				_volume = _volume ?? PlayerPrefs.GetFloat(VolumeKey, Mathf.Clamp(instance._defaultVolume, 0f, instance._maxVolume));
				return _volume.Value;
			}
			set {
				float v = Mathf.Clamp(value, 0f, instance._maxVolume);
				if (Mathf.Abs(v - volume) < 0.01f) {
					return;
				}
				Debug.Log(v);
				_volume = v;
				PlayerPrefs.SetFloat(VolumeKey, v);
				if (allowed) {
					instance._currentVolume.ChangeTo(v, instance._changeTime);
				}
				if (VolumeChanged != null) {
					VolumeChanged(v);
				}
			}
		}

		public static Music instance {
			get {
				// also creates GameObject if 'instance' doesn't exist in scene yet
				if (_instance == null) {
					new GameObject("Music", typeof(Music));
				}
				return _instance;
			}
		}

		//==================================================
		// STATIC METHODS
		//==================================================

		public static void PlayMusic(AudioClip clip) {
		}

		public static void StopMusic() {
		}

		//==================================================
		// METHODS
		//==================================================

		protected void Awake() {
			if (!MonoBehaviourUtils.CheckGlobalInstance(this, ref _instance)) {
				return;
			}

			useGUILayout = false;

			InitLayer(ref _currentAudio, ref _currentVolume);
			InitLayer(ref _prevAudio, ref _prevVolume);
		}

		private void InitLayer(ref AudioSource audioSource, ref SmoothValue audioVolume) {
			if (audioSource == null) {
				audioSource = new GameObject("Audio").AddComponent<AudioSource>();
			}
			audioSource.loop = true;
			audioSource.playOnAwake = false;
			audioSource.transform.parent = transform;
			audioVolume = audioSource.gameObject.GetComponent<SmoothValue>();
			if (audioVolume == null) {
				audioVolume = audioSource.gameObject.AddComponent<SmoothValueFloat>();
			}
			audioVolume.Init(audioSource, "volume");
			audioVolume.receiver = gameObject;
		}

		private void OnPlayMusic(AudioClip clip) {
			if (_currentAudio.clip == clip) {
				return;
			}
			CommonUtils.Swap(ref _currentAudio, ref _prevAudio);
			CommonUtils.Swap(ref _currentVolume, ref _prevVolume);
			_prevVolume.function = "OnChangePrevVolume";
			_currentVolume.function = "OnChangeCurrentVolume";
			_currentAudio.clip = clip;
			if (_currentAudio.clip != null) {
				_currentAudio.Play();
			}
			_prevVolume.ChangeTo(0f, _changeTime);
			_currentVolume.ChangeFromTo(0f, volume, _changeTime);
		}

		private void OnChangePrevVolume() {
			if (_prevAudio.clip != null && _prevAudio.volume <= 0.01f) {
				_prevAudio.Stop();
			}
		}

		private void OnChangeCurrentVolume() {
			if (_currentAudio.clip != null && _currentAudio.volume <= 0.01f) {
			}
		}

		private void OnStopMusic() {
			_currentVolume.ChangeTo(0f, _changeTime);
			_prevVolume.ChangeTo(0f, _changeTime);
		}
	}
}

#endif
