/*
 * Copies a bound float property into the value of an inspector-assigned progress bar whenever the
 * source changes.
 */
using System.Collections;
using System.Collections.Generic;
using Vellatix.Binding;
using Vellatix.UI;
using UnityEngine;

namespace Vellatix.Duels
{
public class GUIProgressBarDataReceiver : DataReceiver
{
    [SerializeField]
    [PropertyDelegateSettings(typeof(IDataSource), typeof(float))]
    private PropertyDelegate _sourceProperty;

    [SerializeField]
    GUIProgressBarBase _progressBar;

    public override bool receiverEnabled
    {
        get
        {
            // Reports disabled until Init succeeds and a progress bar is assigned, because the
            // update writes to the bar unchecked.
            return initialized && _progressBar != null;
        }
    }

    protected override bool Init()
    {
        return _sourceProperty.Initialize<float>();
    }

    protected override IEnumerable<object> GetDataSources()
    {
        yield return _sourceProperty.GetTarget();
    }

    protected override void OnUpdateReceiver()
    {
        _progressBar.value = PropertyDelegateUtils.Get<float>(_sourceProperty);
    }
}
}
