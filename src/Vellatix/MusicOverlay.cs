/*
 * Scene component that fades one music overlay in when it starts and out when it is destroyed,
 * through the MusicController that persists across scenes.
 */
using System.Collections;
using Vellatix.Duels;
using UnityEngine;

namespace Vellatix
{
    public class MusicOverlay : MonoBehaviour
    {
        [SerializeField] private string _overlayName;
        [SerializeField] private float _delay;
        [SerializeField] private float _volume = 1f;
        [SerializeField] private float _duration = 0.5f;
        [SerializeField] private bool _muteAll = true;
        [SerializeField] private bool _muteOnDestroy = true;

        private IEnumerator Start()
        {
            if (!MusicController.instance)
            {
                yield break;
            }

            Debug.Log("MusicOverlay " + _overlayName);

            // Fades out every looping overlay before this one comes in after the delay.
            if (_muteAll)
            {
                MusicController.instance.MuteAll(_duration);
            }
        
            yield return new WaitForSeconds(_delay);

            // The controller is checked again because it may be gone after the wait.
            if (!MusicController.instance)
            {
                yield break;
            }

            if (!string.IsNullOrEmpty(_overlayName))
            {
                MusicController.instance.Volume(_overlayName, _volume, _duration);
            }

        }

        private void OnDestroy()
        {
            if (MusicController.instance && _muteOnDestroy)
            {
                // Volume ignores an overlay name the controller does not know.
                MusicController.instance.Volume(_overlayName, 0, _duration);
            }
        }
    }
}
