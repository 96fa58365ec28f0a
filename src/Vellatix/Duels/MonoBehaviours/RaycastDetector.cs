using UnityEngine;

namespace Vellatix.Duels
{
  public class RaycastDetector : MonoBehaviour
  {
    public bool CanMove()
    {
      return DoRaycast(rayLenght: 1);
    }

    public bool CanFall()
    {
      return DoRaycast(rayLenght: 2);
    }

    private bool DoRaycast(int rayLenght)
    {
      RaycastHit hit;
      if(Physics.Raycast(transform.position, transform.forward, out hit, rayLenght))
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
