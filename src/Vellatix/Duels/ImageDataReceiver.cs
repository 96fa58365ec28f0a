/*
 * Assigns a bound Sprite property to an inspector-assigned UI Image each time the source changes.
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
public class ImageDataReceiver : DataReceiver
{

    [SerializeField]
    [PropertyDelegateSettings(typeof(IDataSource), typeof(Sprite))]
    PropertyDelegate _sourceProperty;

    [SerializeField]
    Image _image;

    protected override bool Init()
    {
        // Binding fails unless the property can be read as a Sprite.
        return _sourceProperty.Initialize<Sprite>();
    }

    protected override IEnumerable<System.Object> GetDataSources()
    {
        yield return _sourceProperty.GetTarget();
    }

    protected override void OnUpdateReceiver()
    {
        // Whatever sprite the source holds is assigned as is, including null.
        _image.sprite = PropertyDelegateUtils.Get<Sprite>(_sourceProperty);
    }
}
}
