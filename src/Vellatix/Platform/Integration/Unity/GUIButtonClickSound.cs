/*
 * Plays an AudioController event when the attached Button is clicked. It uses the nearest
 * controller on this object or its parents, looked up at click time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Vellatix.Duels;

namespace Vellatix {
	[RequireComponent(typeof(Button))]
	public class GUIButtonClickSound : MonoBehaviour {
		[SerializeField]
		string _soundEvent    = "click";

		Button button { get { return GetComponent<Button>(); } }

		void OnEnable() {
			button.onClick.AddListener(ButtonClicked);
		}

		void OnDisable() {
			button.onClick.RemoveListener(ButtonClicked);
		}

		void ButtonClicked() {
			var sound = GetComponentInParent<AudioController>();
			if(sound) {
				sound.Play(_soundEvent, 1.0f);
			}
		}
	}
}
