// Stand-in for UnityEngine.EventSystems: the event system, its input, event data and handler interfaces
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
	}

	public class BaseInput : UIBehaviour
	{
		public virtual int touchCount { get { return Input.touchCount; } }
		public virtual bool GetMouseButton(int button) { return Input.GetMouseButton(button); }
	}

	public abstract class BaseInputModule : UIBehaviour
	{
		public BaseInput input { get { return GetComponent<BaseInput>() ?? gameObject.AddComponent<BaseInput>(); } }
	}

	public class StandaloneInputModule : BaseInputModule { }

	public class EventSystem : UIBehaviour
	{
		static EventSystem _current;

		// a scene without an event system gets one, as each of the game's scenes has
		public static EventSystem current
		{
			get
			{
				// When no event system is enabled, Unity's current returns null instead of
				// building one.
				if (!_current)
				{
					var go = new GameObject("EventSystem");
					DontDestroyOnLoad(go);
					go.AddComponent<StandaloneInputModule>();
					_current = go.AddComponent<EventSystem>();
				}
				return _current;
			}
		}

		public BaseInputModule currentInputModule { get { return GetComponent<BaseInputModule>(); } }

		/// <summary>
		/// OnDisable is not overridden, so a disabled event system stays current here; Unity drops
		/// it from its list when disabled.
		/// </summary>
		protected override void OnEnable() { _current = this; }
	}
}
