/*
 * Empty component with no behaviour of its own.
 */
using UnityEngine;

namespace Vellatix.Duels {
    public class AnimationRandomTimePlay : MonoBehaviour {

    }
}
