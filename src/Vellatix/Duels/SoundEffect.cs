using UnityEngine;

namespace Vellatix.Duels
{
/// <summary>
/// Mono behaviour attach to AudioSource. Force AudioSource to set allowed by setting sound.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundEffect : MonoBehaviour
{
    AudioSource _audioSource;

    void Start()
    {
        // Applied once at Start, so later changes to Sfx.allowed have no effect here.
        GetComponent<AudioSource>().enabled = Sfx.allowed;
        if(Sfx.allowed)
            GetComponent<AudioSource>().Play();
        else
            GetComponent<AudioSource>().Stop();
    }

}
}
