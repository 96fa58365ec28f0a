/*
 * Turns horizontal pointer drags into rotation deltas. Picking records the pointer position. Each
 * Drag call then raises the static Rotate event with the x distance moved since the previous call
 * and stores the new position.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Vellatix.Duels
{
    public class GUIDragNDropRotate : GUIDragNDrop
    {
        private Vector2 _pickPoint;
        private Vector2 _prevValue;
        private bool _rotate;

        public static event System.Action<float> Rotate;

        public override void PickAction(BaseEventData pickEventData)
		{
			PointerEventData pointerEvent = pickEventData as PointerEventData;

			_pickPoint = pointerEvent.position;
            _prevValue = _pickPoint;

			base.PickAction (pickEventData);
		}

		public override void DropAction(BaseEventData dropEventData)
		{
			base.DropAction (dropEventData);
		}

		public void Drag(BaseEventData dragEventData)
		{
            PointerEventData pointerEvent = dragEventData as PointerEventData;

            // Previous x 200 and current x 215 give +15, and leftward drags give negative values.
            CommonUtils.SafeInvoke(Rotate, pointerEvent.position.x - _prevValue.x);

            _prevValue = pointerEvent.position;
        }
	}
}
