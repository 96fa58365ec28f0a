/*
 * Drop target that hands the dragged object back to its own container and then ends the drag.
 * Click cancels in the same way, and picking is ignored.
 */
using Vellatix;

namespace Vellatix.Duels {
public class GUIDragNDropCancel : GUIDragNDrop
{
    public override void DropAction(UnityEngine.EventSystems.BaseEventData dropEventData)
    {
        if (GUIDragNDrop.dragObject != null)
        {
            GUIDragNDrop.dragObject.container.DropAction(dropEventData);
            OnDrop();
        }
    }

    public override void PickAction(UnityEngine.EventSystems.BaseEventData pickEventData)
    {

    }

    public void Click()
    {
        DropAction(null);
    }
}
}
