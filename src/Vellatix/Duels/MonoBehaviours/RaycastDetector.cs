/*
 * Stops movement at ring edges: a forward ray reports false only when the nearest hit within range
 * carries a RingBorder.
 */
using UnityEngine;

namespace Vellatix.Duels
{
  public class RaycastDetector : MonoBehaviour
  {
    public bool CanMove()
    {
      return DoRaycast(rayLength: 1);
    }

    public bool CanFall()
    {
      return DoRaycast(rayLength: 2);
    }

    private bool DoRaycast(int rayLength)
    {
      RaycastHit hit;
      // Any other collider, or no hit at all, within range counts as free. CanMove looks one unit
      // ahead and CanFall two.
      if(Physics.Raycast(transform.position, transform.forward, out hit, rayLength))
      {
        var ringBorder = hit.collider.GetComponent<RingBorder>();
        if (ringBorder != null)
        {
          return false;
        }
      }

      return true;
    }

    private void OnDrawGizmos()
    {
      Gizmos.color = Color.magenta;
      Gizmos.DrawRay(transform.position, transform.forward);
    }
  }
}
