/*
 * Marker component; RaycastDetector treats colliders carrying it as ring edges.
 */
using UnityEngine;

namespace Vellatix.Duels
{
  public class RingBorder : MonoBehaviour
  {
  }
}
