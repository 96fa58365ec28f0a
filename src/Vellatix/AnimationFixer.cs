/*
 * Re-activates scheduled game objects gradually. ScheduleToEnable deactivates an object and queues
 * it. A coroutine started in Start then dequeues at most one object per frame and activates it, so
 * objects come back on in the order they were scheduled. Objects scheduled before Start runs
 * simply wait in the queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vellatix.Duels;

namespace Vellatix
{
    public class AnimationFixer : Singleton<AnimationFixer>
    {
        private Queue<GameObject> _objectsToEnable = new Queue<GameObject>();
        void Start()
        {
            StartCoroutine(C_Enable());
        }
        
        protected override AnimationFixer GetThis()
        {
            return this;
        }

        private IEnumerator C_Enable()
        {
            while (true)
            {
                if (_objectsToEnable.Count > 0)
                {
                    GameObject obj = _objectsToEnable.Dequeue();
                    obj.SetActive(true);
                }

                // Yielding waits one frame, which spaces the activations one frame apart.
                yield return 0;
            }
        }
        
        public void ScheduleToEnable(GameObject obj)
        {
            // The object is switched off at once, so it stays inactive until the coroutine reaches
            // it in the queue.
            obj.SetActive(false);
            _objectsToEnable.Enqueue(obj);
        }
    }
}
