/*
 * Asset that holds an array of audio clips and can be created from the editor's asset menu.
 */
using UnityEngine;

namespace Vellatix.Duels {
	[CreateAssetMenu(menuName = "Duels infos/AudioSet", fileName = "New@Sounds.asset")]
	public class AudioSet : ScriptableObject {
		public AudioClip[] clips;
	}
}
