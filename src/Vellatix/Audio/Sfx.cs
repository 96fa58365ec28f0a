#if UNITY_5 || UNITY_2017_1_OR_NEWER || UNITY_4_3

using System;
using UnityEngine;

namespace Vellatix {
	/// <summary>
	/// Provides sound effect playback
	/// </summary>
	public class Sfx : MonoBehaviour {
		public static event Action changed;

		private const string EnabledKey = "com.fennerel.sfx_enabled";

		private static bool? _enabled;

		public bool disableAudio = false;

		public bool playOnStart = false;

		//==================================================
		// PROPERTIES
		//==================================================

		public static bool allowed {
			get {
				_enabled = _enabled ?? (PlayerPrefs.GetInt(EnabledKey, 1) > 0);
				return _enabled.Value;
			}
			set {
				if (allowed != value) {
					_enabled = value;
					PlayerPrefs.SetInt(EnabledKey, value ? 1 : 0);

					Sfx[] players = GameObject.FindObjectsOfType<Sfx>();
					for (int i = 0; i < players.Length; i++) {
						players[i].OnSfxEnabledChanged();
					}
						
					var handler = changed;
					if (handler != null) {
						handler();
					}
				}
			}
		}

		public static bool muted {
			get { return !allowed; }
			set { allowed = !value; }
		}

		//==================================================
		// METHODS
		//==================================================

		public static void PlayClipAtPoint(AudioClip[] clips, Vector3 point) {
			PlayClipAtPoint(clips.RandomItem(), point);
		}

		public static void PlayRandomClip(AudioClip[] clips) {
			PlayClipAtPoint(clips.RandomItem(), Vector3.zero);
		}

		public static void Play(AudioClip clip) {
			PlayClipAtPoint(clip, Vector3.zero);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 point) {
			if (allowed && clip) {
				AudioSource.PlayClipAtPoint(clip, point);
			}
		}

		private void Start() {
			OnSfxEnabledChanged();

			var audio = GetComponent<AudioSource>();
			if (playOnStart && audio) {
				audio.Play();
			}
		}

		private void OnSfxEnabledChanged() {
			var audio = GetComponent<AudioSource>();
			if (disableAudio) {
				if (allowed) {
					audio.enabled = true;
				} else {
					audio.enabled = false;
				}
			} else if (audio) {
				audio.volume = !allowed ? 0 : 1;
			}
		}
	}
}

#endif
