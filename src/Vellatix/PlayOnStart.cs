/*
 * On start, plays the configured sound event at volume 1 through the nearest AudioController on
 * this object or its parents, if there is one.
 */
using UnityEngine;
using Vellatix;
using Vellatix.Duels;

namespace Vellatix
{
    public class PlayOnStart : MonoBehaviour
    {
        [SerializeField] private string _soundEvent;

        private void Start()
        {
            AudioController audioController = GetComponentInParent<AudioController>();

            if (audioController)
            {
                audioController.Play(_soundEvent, 1f);
            }
        }
    }
}
