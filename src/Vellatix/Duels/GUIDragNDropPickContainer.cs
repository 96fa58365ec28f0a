/*
 * Slot that owns one pickable. Picking it records the time and the pickable's size, then forwards
 * the pick to the pickable. Dropping on it re-anchors the dragged pickable to this slot through
 * ResetPRS and applies the saved size. A drop within 0.2 seconds of the pick also counts as a
 * click on the parent Button. Drag-enter is passed on to its own pickable only when a different
 * pickable is being dragged over it.
 */
using Vellatix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace Vellatix.Duels {
public class GUIDragNDropPickContainer : GUIDragNDrop
{
    [SerializeField]
    private GUIDragNDropPickable _pickable;

    [SerializeField]
    private Vector2 _savedPickedSize;

    private float _pickTime;

    protected override void Start()
    {
        if (_pickable == null)
        {
            _pickable = GetComponentInChildren<GUIDragNDropPickable>();
        }
    }

    public override void PickAction(BaseEventData pickEventData)
    {
        _pickTime = Time.time;
        RectTransform rt = _pickable.transform as RectTransform;
        if (rt != null)
        {
            _savedPickedSize = rt.sizeDelta;
        }
        _pickable.PickAction(pickEventData);
    }

    public override void OnDragEnter(BaseEventData dragEventData)
    {
        if (GUIDragNDrop.dragObject == null)
        {
            return;
        }

        var pickable = GUIDragNDrop.dragObject.GetComponent<GUIDragNDropPickable>();
        if (pickable == null)
        {
            return;
        }

        if (_pickable != pickable)
        {
            _pickable.OnDragEnter(dragEventData);
        }
    }

    

    public override void DropAction(BaseEventData dropEventData)
    {
        var pickable = GUIDragNDrop.dragObject == null ? null : 
            GUIDragNDrop.dragObject.GetComponent<GUIDragNDropPickable>();
        if (pickable == null)
        {
            return;
        }
        Destroy(pickable.GetComponent<GUICursorFollower>());
        pickable.transform.ResetPRS(transform);
        RectTransform rt = pickable.transform as RectTransform;
        if (rt != null)
        {
            // The size applied is the one saved from this slot's own pickable at its last pick,
            // even when a different pickable is dropped here.
            rt.sizeDelta = _savedPickedSize;
        }

        if (Time.time - _pickTime < 0.2f)
        {
            var button = GetComponentInParent<Button>();
            if (button != null)
            {
                button.OnPointerClick(dropEventData as PointerEventData);
            }
        }

        base.DropAction(dropEventData);
    }
}
}
