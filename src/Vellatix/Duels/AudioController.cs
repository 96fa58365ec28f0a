/*
 * Plays sound effects by event name. Clips are indexed by parts of their names into event, then
 * source, then a list of clips; Awake registers the serialized clips, and Add can register more
 * later. Play finds the event and, for each source under it, plays a clip from that source's list
 * on an AudioSource made for that source name.
 */
using System.Collections.Generic;
using UnityEngine;
using Vellatix;

namespace Vellatix.Duels {
	public class AudioController : MonoBehaviour {
		[SerializeField]
		AudioClip[]                                                  _clips;
		
		/// <summary>
		/// One AudioSource per source name, added to this GameObject on first use and then reused.
		/// Clear does not touch this map.
		/// </summary>
		Dictionary<string, AudioSource>                              _sources       = new Dictionary<string, AudioSource>();
		Dictionary<string, Dictionary<string, List<AudioClip>>>      _events        = new Dictionary<string, Dictionary<string, List<AudioClip>>>();

		void Awake() {
			Add(_clips);
		}

		public void Clear() {
			_events.Clear();
		}

		public void Add(IEnumerable<AudioClip> clips) {
			if(clips == null) return;
			foreach(var c in clips) Add(c);
		}

		public void Add(AudioClip clip) {
			if(!clip) return;
			var parts = clip.name.Split('_');
			// The name must split into exactly three parts on underscores. For example,
			// "ui_click_1" gives source "ui" and event "click"; the third part is never read. A
			// throw here stops the enumerable Add loop, but clips added before it stay registered.
			if(parts.Length != 3) throw new UnityException("Clip name must have 3 parts");
			var sourceName = parts[0];
			var eventName = parts[1];

			// Add Event
			Dictionary<string, List<AudioClip>> clipsBySource;
			if(!_events.TryGetValue(eventName, out clipsBySource)) {
				clipsBySource = new Dictionary<string, List<AudioClip>>();
				_events.Add(eventName, clipsBySource);
			}

			List<AudioClip> clips;
			if(!clipsBySource.TryGetValue(sourceName, out clips)) {
				clips = new List<AudioClip>();
				clipsBySource.Add(sourceName, clips);
			}

			clips.Add(clip);
		}

		public void PlaySound(string eventName) {
			Play(eventName, 1.0f);
		}

		public void Play(string eventName, float volume) {
			Dictionary<string, List<AudioClip>> clipsBySource;
			if(_events.TryGetValue(eventName, out clipsBySource)) {
				// Every source registered for the event plays at once, each with one clip from its
				// own list.
				foreach(var p in clipsBySource) {
					var clip = p.Value.RandomItem();
					Play(p.Key, p.Value.RandomItem(), volume);
				}
			}
		}

		void Play(string sourceName, AudioClip clip, float volume) {
			// When Sfx.allowed is false, nothing plays and no AudioSource is created.
			if(!Sfx.allowed) return;

			AudioSource source;
			if(!_sources.TryGetValue(sourceName, out source)) {
				source = gameObject.AddComponent<AudioSource>();
				_sources.Add(sourceName, source);
			}
			source.PlayOneShot(clip, volume);
		}
	}
}
