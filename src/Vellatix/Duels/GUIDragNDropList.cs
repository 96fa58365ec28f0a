/*
 * On every Drop event, publishes the data items of the sibling GUIList in their current order
 * through ItemsArranged. Nothing is sent before Start has cached the list or while the list is
 * empty.
 */
using Vellatix;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels {
[RequireComponent(typeof(GUIList))]
public class GUIDragNDropList : MonoBehaviour
{
    private GUIList _list;

    public static event System.Action<object[]> ItemsArranged;

    void Start()
    {
        _list = GetComponent<GUIList>();
    }

    private void OnEnable()
    {
        GUIDragNDrop.Drop += GUIDragNDrop_Drop;
    }

    private void OnDisable()
    {
        GUIDragNDrop.Drop -= GUIDragNDrop_Drop;
    }

    private void GUIDragNDrop_Drop()
    {
        if (_list == null || _list.currentListItems.Count == 0)
        {
            return;
        }
        CommonUtils.SafeInvoke(ItemsArranged, _list.currentListItems.Select(li => li.item).ToArray());
    }
}
}
