/*
 * Activates or deactivates an inspector-assigned GameObject from a bound bool property, inverted
 * when _inverse is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vellatix;
using Vellatix.Binding;

namespace Vellatix.Duels
{
public class DataReceiverObjectActive : DataReceiver
{
    [SerializeField]
    [PropertyDelegateSettings(typeof(IDataSource), typeof(bool))]
    private PropertyDelegate _sourceProperty;

    [SerializeField]
    private GameObject _gameObject;

    [SerializeField]
    private bool _inverse;
    
    public override bool receiverEnabled
    {
        get
        {
            // Enabled only once Init has succeeded and a target object is assigned, because
            // OnUpdateReceiver calls SetActive on it without a null check.
            return initialized && _gameObject != null;
        }
    }

    protected override bool Init()
    {
        return _sourceProperty.Initialize<bool>();
    }

    protected override IEnumerable<object> GetDataSources()
    {
        yield return _sourceProperty.GetTarget();
    }

    protected override void OnUpdateReceiver()
    {
        // Example: a source of false with _inverse set activates the object.
        if (_inverse)
            _gameObject.SetActive(!PropertyDelegateUtils.Get<bool>(_sourceProperty));
        else
            _gameObject.SetActive(PropertyDelegateUtils.Get<bool>(_sourceProperty));
    }
}
}
