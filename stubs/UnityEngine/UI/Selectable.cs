// Stand-in for Unity UI's controls (Selectable, Button, InputField, Scrollbar, ScrollRect): their state and events, nothing drawn
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerUpHandler, IPointerExitHandler
	{
		[SerializeField] bool _interactable = true;
		public bool interactable { get { return _interactable; } set { _interactable = value; } }
		/// <summary>
		/// This stub reads only its own flag, where Unity also honours parent CanvasGroups that
		/// block interaction.
		/// </summary>
		public virtual bool IsInteractable() { return _interactable; }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent _onClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return _onClick; } set { _onClick = value; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// This stub fires for any pointer button, where Unity reacts only to the left one.
			if (IsActive() && IsInteractable()) _onClick.Invoke();
		}
	}

	public class InputField : Selectable
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] string _text = "";
		[SerializeField] OnChangeEvent _onValueChanged = new OnChangeEvent();
		[SerializeField] SubmitEvent _onEndEdit = new SubmitEvent();

		public SubmitEvent onEndEdit { get { return _onEndEdit; } set { _onEndEdit = value; } }
		public string text
		{
			get { return _text; }
			set
			{
				value = value ?? "";
				if (_text == value) return;
				_text = value;
				_onValueChanged.Invoke(value);
			}
		}
	}

	public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler
	{
		[SerializeField] float _value;
		[SerializeField] int _numberOfSteps;

		public float value
		{
			get
			{
				if (_numberOfSteps > 1) return Mathf.Round(_value * (_numberOfSteps - 1)) / (_numberOfSteps - 1);
				return _value;
			}
			// This stub clamps without raising a value-changed event, unlike Unity's Scrollbar,
			// which notifies listeners.
			set { _value = Mathf.Clamp01(value); }
		}
		public int numberOfSteps { get { return _numberOfSteps; } set { _numberOfSteps = value; } }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
	}

	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField] RectTransform _content;
		[SerializeField] bool _horizontal = true;
		[SerializeField] bool _vertical = true;
		[SerializeField] Vector2 _normalizedPosition;

		public RectTransform content { get { return _content; } set { _content = value; } }
		public bool horizontal { get { return _horizontal; } set { _horizontal = value; } }
		public bool vertical { get { return _vertical; } set { _vertical = value; } }
		/// <summary>
		/// These just store numbers here, where Unity derives them from content bounds and moves
		/// the content when set.
		/// </summary>
		public float horizontalNormalizedPosition { get { return _normalizedPosition.x; } set { _normalizedPosition.x = value; } }
		public float verticalNormalizedPosition { get { return _normalizedPosition.y; } set { _normalizedPosition.y = value; } }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
	}
}
