/*
 * After a delay, plays the named one-shot at requested volume 1 if a MusicController existed at
 * start; PlayOneShot aligns it to the beat.
 */
using System.Collections;
using Vellatix.Duels;
using UnityEngine;

namespace Vellatix
{
    public class MusicShot : MonoBehaviour
    {
        [SerializeField] private string _shotName;
        [SerializeField] private float _delay;

        private IEnumerator Start()
        {
            if (!MusicController.instance)
            {
                yield break;
            }

            yield return new WaitForSeconds(_delay);

            MusicController.instance.PlayOneShot(_shotName, 1f);
        }
    }
}
