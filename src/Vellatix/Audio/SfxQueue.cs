/*
 * Plays sound effects through a lazily created pool of up to twenty AudioSources that survives
 * scene loads. Each source gets an Sfx component so the global sound toggle reaches it. Play skips
 * the request when sound is off, the clip is null, or the same clip started less than MinDelay
 * ago. Otherwise it plays the clip at the point, reusing the oldest pooled source once the pool is
 * full.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix {
	/// <summary>
	/// Pool for audio sources: avoid rewriting of sound when SoundPlayer is requested
	/// </summary>
	public class SfxQueue : MonoBehaviour {
		private const float MinDelay = 0.1f;

		private static SfxQueue _instance = null;

		private int _size = 20;

		private Dictionary<AudioClip, float> _info = new Dictionary<AudioClip, float>();

		private Queue<AudioSource> _sources = new Queue<AudioSource>();

		public static SfxQueue instance {
			get {
				if (!_instance) {
					var obj = new GameObject("SfxQueue");
					GameObject.DontDestroyOnLoad(obj);
					_instance = obj.AddComponent<SfxQueue>();
				}
				return _instance;
			}
		}

		public static void PlayClipAtPoint(AudioClip[] clips, Vector3 point) {
			if (Sfx.allowed && clips != null) {
				instance.Play(clips.RandomItem(), point);
			}
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 point) {
			instance.Play(clip, point);
		}

		private bool CanPlay(AudioClip clip) {
			if (!clip) {
				return false;
			}
			float time;
			// Example: a clip last played at 2.00 s is refused at 2.05 s because 2.10 > 2.05, and
			// is allowed again from 2.10 s.
			if (_info.TryGetValue(clip, out time) && time + MinDelay > Time.time) {
				return false;
			}
			return true;
		}

		public void Play(AudioClip clip, Vector3 point) {
			if (Sfx.allowed && CanPlay(clip)) {
				_info[clip] = Time.time;

				AudioSource audio;
				// Dequeue then Enqueue rotates the sources, so the one recycled is the one started
				// longest ago, even if it is still playing.
				if (_sources.Count >= _size) {
					audio = _sources.Dequeue();
				} else {
					var obj = new GameObject("AudioSource");
					obj.transform.parent = transform;
					audio = obj.AddComponent<AudioSource>();
					audio.spatialBlend = 0.8f;
					audio.maxDistance = 1500;
					obj.AddComponent<Sfx>();
				}
				audio.playOnAwake = false;
				audio.transform.position = point;
				audio.clip = clip;
				audio.Play();
				_sources.Enqueue(audio);
			}
		}
	}
}
