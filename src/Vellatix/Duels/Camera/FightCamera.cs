/*
 * On Start, copies the position and rotation of the scene's InitCameraPivot, when one exists, then
 * waits one frame. Subclasses yield on base.Start so this placement happens before their own
 * setup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Duels
{
    public class FightCamera : MonoBehaviour
    {
        protected virtual IEnumerator Start()
        {
            Setup();
            yield return 0;
        }

        private void Setup()
        {
            InitCameraPivot pivot = FindObjectOfType<InitCameraPivot>();
            if (pivot == null)
            {
                return;
            }

            this.transform.position = pivot.transform.position;
            this.transform.rotation = Quaternion.Euler(pivot.transform.rotation.eulerAngles);
        }
    }
}
