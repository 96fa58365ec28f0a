using System.Linq;
using UnityEngine;

namespace Vellatix {
	/// <summary>
	/// Plays a random clip on this source, stopping the current one first. It does nothing when
	/// effects are not allowed or the array is empty; a null array throws.
	/// </summary>
	public static class SfxUtils {
		public static void PlayRandomClip(this AudioSource audio, AudioClip[] clips) {
			if (Sfx.allowed && clips.Any()) {
				audio.Stop();
				var clip = clips.RandomItem();
				audio.clip = clip;
				audio.Play();
			}
		}

		/// <summary>
		/// Plays an audioclip at a given position.
		/// </summary>
		/// <param name="clip">The clip to play.</param>
		/// <param name="position">Sound origin.</param>
		/// <param name="volume">Sound volume.</param>
		/// <remarks>This function creates a temporary game object
		/// to host the AudioSource. The object is destroyed after
		/// the clip finishes playing.</remarks>
		public static AudioSource PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) {
			// Create an empty game object
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			// Create the source
			AudioSource source = (AudioSource)go.AddComponent(typeof(AudioSource));
			source.clip = clip;
			source.volume = volume;
			source.Play();

			// Destroy the object once the clip is finished playing.
			GameObject.Destroy(go, clip.length * Time.timeScale);
			// The Sfx component ties this source to the global mute: on its Start it sets volume
			// to 0 or 1 from Sfx.allowed, replacing the volume passed in.
			go.AddComponent<Sfx>();

			//Return link to playing element
			return source;
		}
	}
}
