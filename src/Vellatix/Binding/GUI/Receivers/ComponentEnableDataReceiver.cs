/*
 * Sets the enabled flag of an inspector-chosen MonoBehaviour from a bound bool property, with an
 * option to invert it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vellatix;

namespace Vellatix.Binding
{
public class ComponentEnableDataReceiver : DataReceiver
{
    [SerializeField]
    [PropertyDelegateSettings(typeof(IDataSource), typeof(bool))]
    private PropertyDelegate _sourceProperty;

    [SerializeField]
    private MonoBehaviour _componentToControl;

    [SerializeField]
    private bool _inverse;

    protected override bool Init()
    {
        return _sourceProperty.Initialize<bool>();
    }

    /// <summary>
    /// Yields the object that owns the bound property, so the base receiver knows which source to
    /// watch.
    /// </summary>
    protected override IEnumerable<object> GetDataSources()
    {
        yield return _sourceProperty.GetTarget();
    }

    protected override void OnUpdateReceiver()
    {
        // With no target assigned, the update is silently ignored rather than failing.
        if (_componentToControl == null)
            return;

        // Example: a source of true with _inverse set gives enabled false.
        if (_inverse)
            _componentToControl.enabled = !PropertyDelegateUtils.Get<bool>(_sourceProperty);
        else
            _componentToControl.enabled = PropertyDelegateUtils.Get<bool>(_sourceProperty);
    }
}
}
