/*
 * Writes a bound string property into an inspector-assigned UI Text whenever the source changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vellatix.Binding;
using UnityEngine.UI;
using System;
using Vellatix;
namespace Vellatix.Duels
{
public class TextDataReceiver : DataReceiver
{
    [SerializeField]
    [PropertyDelegateSettings(typeof(IDataSource), typeof(string))]
    PropertyDelegate _sourceProperty;

    [SerializeField]
    Text _text;

    public override bool receiverEnabled
    {
        get
        {
            // Stays disabled until Init succeeds and a Text is assigned, because the update writes
            // to it without a null check.
            return initialized && _text != null;
        }
    }

    protected override bool Init()
    {
        // Binding fails unless the property resolves as a string.
        return _sourceProperty.Initialize<string>();
    }

    protected override IEnumerable<System.Object> GetDataSources()
    {
        yield return _sourceProperty.GetTarget();
    }

    protected override void OnUpdateReceiver()
    {
        _text.text = PropertyDelegateUtils.Get<string>(_sourceProperty);
    }
}
}
