/*
 * Turns the camera each frame to look at the average position of every character controller in the
 * fight, shifted by _offset. It does nothing while there is no fight or the controller array is
 * null or empty, which also keeps the averages from dividing by zero.
 */
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
    public class FightCenterCamera : MonoBehaviour
    {
        [SerializeField]
        Vector3 _offset;

        void Update()
        {
            if (Fight.instance == null)
            {
                return;
            }

            Vector3 center = Fight.instance.transform.position;
            BattleCharacterController[] controllers = Fight.instance.allCharacterControllers;

            if (controllers == null || controllers.Length == 0)
            {
                return;
            }

            // Example: characters at x 0 and x 4 give an xCenter of 2.
            float xCenter = controllers.Sum(c => c.transform.position.x) / controllers.Length;
            float yCenter = controllers.Sum(c => c.transform.position.y) / controllers.Length;
            float zCenter = controllers.Sum(c => c.transform.position.z) / controllers.Length;
            center = new Vector3(xCenter, yCenter, zCenter) + _offset;

            this.transform.LookAt(center);
        }
    }
}
