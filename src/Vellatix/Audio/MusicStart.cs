/*
 * On Start, hands Music.PlayMusic the clip RandomItem picks from the serialized _music array; Play
 * can repeat this.
 */
using UnityEngine;

namespace Vellatix {
	public class MusicStart : MonoBehaviour {
		[SerializeField]
		private AudioClip[] _music = null;

		private void Start() {
			Play();
		}

		public void Play() {
			Music.PlayMusic(_music.RandomItem());
		}
	}
}
