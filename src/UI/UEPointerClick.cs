/*
 * Forwards a UI pointer click on this object to an Inspector-assigned event, doing nothing when
 * none is set.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UEPointerClick : MonoBehaviour, IPointerClickHandler
{
  [SerializeField] private UnityEvent _event;

  public void OnPointerClick(PointerEventData eventData)
  {
    if (_event != null) {
      _event.Invoke();
    }
  }
}
