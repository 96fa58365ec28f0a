/*
 * Drives the enabled flag of the Button on the same GameObject from a bound bool property,
 * optionally inverted. It does this each time the base receiver reports that the source changed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Vellatix;

namespace Vellatix.Binding
{
[RequireComponent(typeof(Button))]
public class ButtonEnableDataReceiver : DataReceiver
{
    [SerializeField]
    [PropertyDelegateSettings(typeof(IDataSource), typeof(bool))]
    private PropertyDelegate _sourceProperty;

    [SerializeField]
    bool _inverse;

    /// <summary>
    /// Binding fails unless the configured property can be initialized as a bool.
    /// </summary>
    protected override bool Init()
    {
        return _sourceProperty.Initialize<bool>();
    }

    /// <summary>
    /// Yields the object that owns the property, so the base class can listen to it for changes.
    /// </summary>
    protected override IEnumerable<object> GetDataSources()
    {
        yield return _sourceProperty.GetTarget();
    }

    protected override void OnUpdateReceiver()
    {
        // With _inverse set, a true source disables the button and a false one enables it.
        if (_inverse)
            GetComponent<Button>().enabled = !PropertyDelegateUtils.Get<bool>(_sourceProperty);
        else
            GetComponent<Button>().enabled = PropertyDelegateUtils.Get<bool>(_sourceProperty);
    }
}
}
