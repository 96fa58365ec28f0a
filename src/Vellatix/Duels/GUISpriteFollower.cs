/*
 * Keeps this RectTransform at the world position of a target Image plus a fixed offset. It
 * repositions once on Start and on each drag callback; the three drag overloads accept different
 * payloads and ignore them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    [RequireComponent(typeof(RectTransform))]
    public class GUISpriteFollower : MonoBehaviour
    {
        [SerializeField]
        private Image _targetSprite;
        [SerializeField]
        private Vector3 _offset;

        private void Start()
        {
            Reposition();
        }

        public void OnDrag(BaseEventData eventData)
        {
            Reposition();
        }

        public void OnDragVector2(Vector2 value)
        {
            Reposition();
        }

        public void OnDragObject(object obj)
        {
            Reposition();
        }

        public void Reposition()
        {
            // Without a target, nothing moves.
            if (_targetSprite == null)
            {
                return;
            }
            RectTransform rt = transform as RectTransform;
            rt.position = _targetSprite.transform.position + this._offset;
        }
    }
}
