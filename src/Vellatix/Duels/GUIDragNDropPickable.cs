/*
 * Draggable UI item. Picking makes it the shared dragObject and raises its own PickObject event
 * before the global Pick, while drops clear the drag and raise the global Drop. Its container is
 * looked up among the parents at Start unless one is assigned.
 */
using Vellatix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace Vellatix.Duels {
public class GUIDragNDropPickable : GUIDragNDrop
{
	public event System.Action<GUIDragNDropPickable> PickObject;
    public event System.Action<GUIDragNDropPickable> DragEnter;
    public event System.Action<GUIDragNDropPickable> DropObject;

    [SerializeField]
    private GUIDragNDropPickContainer _container;
    public GUIDragNDropPickContainer container
    {
        get { return _container; }
    }

    protected override void Start()
    {
        if (_container == null)
        {
            _container = GetComponentInParent<GUIDragNDropPickContainer>();
        }
    }

    public override void PickAction(BaseEventData pickEventData)
    {
        SetDragObject(this);
        CommonUtils.SafeInvoke(PickObject, this);
        OnPick();
    }

    public override void DropAction(BaseEventData dropEventData)
    {
        CleanDragObject();
        OnDrop();
    }

    public void DropAction()
    {
        // DropObject receives the dragged object here because it is raised before CleanDragObject
        // sets it to null.
        CommonUtils.SafeInvoke(DropObject, GUIDragNDrop.dragObject);
        CleanDragObject();
        OnDrop();
    }

    public override void OnDragEnter(BaseEventData dragEventData)
    {
        // Listeners get the object being dragged, not this one.
        CommonUtils.SafeInvoke(DragEnter, GUIDragNDrop.dragObject);
    }
}
}
