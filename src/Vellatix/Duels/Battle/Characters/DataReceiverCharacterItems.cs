/*
 * Pushes a bound list of character parts into the CharacterPartsGUIView on the same GameObject
 * whenever the source changes.
 */
using System.Collections;
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;
using Vellatix.UI;
using Vellatix;

namespace Vellatix.Duels
{
[RequireComponent(typeof(CharacterPartsGUIView))]
public class DataReceiverCharacterItems : DataReceiver
{
    [SerializeField]
    [PropertyDelegateSettings(typeof(IDataSource), typeof(List<CharacterPart>))]
    PropertyDelegate _itemsProperty;

    CharacterPartsGUIView _characterPartsGUIView;

    protected override bool Init()
    {
        _characterPartsGUIView = GetComponent<CharacterPartsGUIView>();
        
        // Init fails if the view is missing or the property cannot be bound as a list of parts.
        // The view is cached for later updates.
        return _characterPartsGUIView != null && _itemsProperty.Initialize<List<CharacterPart>>();
    }

    protected override void OnUpdateReceiver()
    {
        var items = PropertyDelegateUtils.Get<List<CharacterPart>>(_itemsProperty);

        _characterPartsGUIView.SetParts(items);
    }

    protected override IEnumerable<System.Object> GetDataSources()
    {
        yield return _itemsProperty.GetTarget();
    }
}
}
