/*
 * A GUIList that places items into fixed slot transforms by position: item i goes to slot i with
 * zero local offset. Items beyond the slot count are logged as errors and moved under a holder
 * object; for example, 3 slots and 5 items send items 3 and 4 there.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class GUIListSlots : GUIList
    {
        [SerializeField]
        private Transform[] _slots;
        private Transform _notFitted;

        protected override void UpdateElementsPosition(Transform[] list)
        {
            for (int i = 0; i < list.Length; i++)
            {
                Transform t = list[i];
                if (i < this._slots.Length)
                {
                    t.ResetPRS(this._slots[i]);
                    t.localPosition = Vector3.zero;
                }
                else
                {
                    StoreNotFittedItem(t);
                }
            }
        }

        private void StoreNotFittedItem(Transform item)
        {
            if (_notFitted == null)
            {
                // Created once, under this transform, and reused for every overflow item.
                _notFitted = new GameObject("___NOT_FITTED").transform;
                _notFitted.ResetPRS(base.transform);
            }
            Debug.LogError("Not enough slots to show all items: " + item);
            item.ResetPRS(_notFitted);
        }
    }
}
