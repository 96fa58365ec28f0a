/*
 * Publishes a Unity object assigned in the inspector as a bindable data source. The observable
 * variant also passes on the object's OnUpdate event as a data-changed notification, but only
 * between OnEnable and OnDisable. The plain variant never raises a notification itself.
 */
using UnityEngine;
using System;
using Vellatix;
using Vellatix.Duels;

namespace Vellatix.Binding
{
[AddComponentMenu("Data binding sources/Constant observable unity object")]
public class DataSourceConstantObservableUnityObject : DataSource
{
    [SerializeField]
    UnityEngine.Object _value;

    public UnityEngine.Object value
    {
        get
        {
            return _value;
        }
    }

    void OnUpdate()
    {
        OnDataChanged();
    }

    void OnEnable()
    {
        // The handler is attached only when the object implements IObservable; any other object
        // stays silent.
        if(value != null && value is IObservable)
            ((IObservable)value).OnUpdate += OnUpdate;
    }

    void OnDisable()
    {
        // Detaching here mirrors OnEnable, so repeated enable and disable cycles do not stack
        // handlers on the same object.
        if(value != null && value is IObservable)
            ((IObservable)value).OnUpdate -= OnUpdate;
    }	
}
}
namespace Vellatix.Binding
{
[AddComponentMenu("Data binding sources/Constant unity object")]
public class DataSourceConstantUnityObject : DataSource
{
    [SerializeField]
    UnityEngine.Object _value;

    public UnityEngine.Object value
    {
        get
        {
            return _value;
        }
    }
}
}
