/*
 * Shows a set of objects only between a pick and a drop. All of them are hidden at Start and on
 * every Drop event, and shown on every Pick event from GUIDragNDrop.
 */
using Vellatix;
using UnityEngine;

namespace Vellatix.Duels {
public class GUIDragNDropActivator : MonoBehaviour
{
    [SerializeField]private GameObject[] _objects;

	
    private void OnEnable()
    {
        GUIDragNDrop.Pick += GUIDragNDrop_Pick;
        GUIDragNDrop.Drop += GUIDragNDrop_Drop;
    }

    private void OnDisable()
    {
        GUIDragNDrop.Pick -= GUIDragNDrop_Pick;
        GUIDragNDrop.Drop -= GUIDragNDrop_Drop;
    }

    private void Start()
    {
        _objects.ForEach(o =>
        {
            o.SetActive(false);
        });
    }

    private void GUIDragNDrop_Pick()
    {
        _objects.ForEach(o =>
        {
            o.SetActive(true);
        });
    }

    private void GUIDragNDrop_Drop()
    {
        _objects.ForEach(o =>
        {
            o.SetActive(false);
        });
    }
}
}
