/*
 * Plays the serialized clip at the main camera's position when the sibling Button is clicked,
 * adding the listener on enable and removing it on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIButtonClickPlaySound : MonoBehaviour {
    [SerializeField] AudioClip _clip;

    void OnEnable() {
        var button = GetComponent<Button>();
        if (button) {
            button.onClick.AddListener(PlayClickSound);
        }
    }

    void OnDisable() {
        var button = GetComponent<Button>();
        if (button) {
            button.onClick.RemoveListener(PlayClickSound);
        }
    }

    void PlayClickSound() {
        Vellatix.Sfx.PlayClipAtPoint(_clip, Camera.main.transform.position);
    }

}
