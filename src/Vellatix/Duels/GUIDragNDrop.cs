/*
 * Base for the drag-and-drop UI parts, holding one static dragObject and the static Pick, Drop and
 * DragObjectChanged events that other components listen to. Picking runs SetDragObject, which
 * moves the object under the canvas, attaches a GUICursorFollower and turns off raycast blocking
 * so targets beneath it still get pointer events. Dropping raises Drop first and then
 * CleanDragObject undoes those changes.
 */
using Vellatix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Vellatix.Duels {
public class GUIDragNDrop : MonoBehaviour, IGUIDragNDrop
{
    public static event System.Action Pick;

    public static event System.Action DragObjectChanged;

    public static event System.Action Drop;

    /// <summary>
    /// Shared by every subclass, so only one object is dragged at a time; setting a new one cleans
    /// up the previous one first.
    /// </summary>
    public static GUIDragNDropPickable dragObject { get; protected set; }

    public virtual void DropAction(BaseEventData dropEventData)
    {
        OnDrop();
    }

    public virtual void PickAction(BaseEventData pickEventData)
    {
        OnPick();
    }

    protected virtual void OnEnable() { }

    protected virtual void OnDisable() { }

    protected virtual void Start() { }

    protected void OnPick()
    {
        CommonUtils.SafeInvoke(Pick);
    }

    protected void OnDrop()
    {
        CommonUtils.SafeInvoke(Drop);
        CleanDragObject();
    }

    protected virtual void OnDragObjectChanged()
    {
        CommonUtils.SafeInvoke(DragObjectChanged);
    }

    protected void CleanDragObject()
    {
        if (dragObject != null)
        {
            ImageRaycastEnable(dragObject.transform, true);
            Destroy(dragObject.GetComponent<GUICursorFollower>());
            dragObject = null;
        }
    }

    protected void SetDragObject(GUIDragNDropPickable newObject)
    {
        Vector2 savedPickedSize = newObject.transform.As<RectTransform>().sizeDelta;
        CleanDragObject();
        dragObject = newObject;
        dragObject.transform.parent = transform.GetComponentInParent<Canvas>().transform;
        dragObject.gameObject.SetActive(true);
        var follower = dragObject.gameObject.AddComponent<GUICursorFollower>();

        var mousePosition = Input.mousePosition.ToVector2();
        if (Input.touchCount > 0)
            mousePosition = Input.touches[0].position;

        // The offset is the object's position minus the pointer, so the object keeps its place
        // relative to the pointer instead of jumping to it; for example, an object at (100,50) and
        // a pointer at (90,40) give (10,10).
        follower.Setup(dragObject.transform.position.ToVector2() - mousePosition);

        ImageRaycastEnable(newObject.transform, false);
        OnDragObjectChanged();
    }

    protected void ImageRaycastEnable(Transform parent, bool enable)
    {
        var cg = parent.GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = parent.gameObject.AddComponent<CanvasGroup>();
        }
        cg.blocksRaycasts = enable;
    }

    public virtual void OnDragEnter(BaseEventData dragEventData)
    {
    }
}
}
