/*
 * Forwards pointer-down and scroll events on its object to UnityEvents assigned in the inspector.
 * Each event is checked for null before it is invoked.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Vellatix.Duels
{
	public class ProfileActionGUIListContextEvents : MonoBehaviour, IPointerDownHandler, IScrollHandler
	{
		[SerializeField]
		private UnityEvent _pointerDownEvent;
		[SerializeField]
		private UnityEvent _scrollEvent;

		public void OnPointerDown(PointerEventData eventData)
		{
			if (_pointerDownEvent != null)
				_pointerDownEvent.Invoke();
		}

		/// <summary>
		/// Called for scroll input, such as the mouse wheel, over this object.
		/// </summary>
		public void OnScroll(PointerEventData eventData)
		{
			if (_scrollEvent != null)
				_scrollEvent.Invoke();
		}
	}
}
