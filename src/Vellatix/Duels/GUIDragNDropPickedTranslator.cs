/*
 * Exposes as a data source the CharacterPart that matches the picked or selected item. The part
 * can come from three paths: a part selected in CharacterPartDetailGUIView, the item of the list
 * entry whose container holds a newly dragged object, or the default item property during
 * PrepareData while no part is set. Once a part is set, the translator works as a source and stops
 * being a receiver.
 */
using Vellatix;
using Vellatix.Binding;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels {
public class GUIDragNDropPickedTranslator : DataTranslator
{
    [SerializeField, PropertyDelegateSettings(typeof(IDataSource), typeof(object))]
    private PropertyDelegate _defaultItemProperty;

	private CharacterPart _part;

	private readonly DataEventReceivers _dataReceivers = new DataEventReceivers();

	public CharacterPart part { get { return _part; } }

	public override bool sourceEnabled { get { return part != null; } }

	public override bool receiverEnabled { get { return _part == null; } }

	protected override void OnEnable() {
		base.OnEnable();
		CharacterPartDetailGUIView.Selected += CharacterPartDetailGUIView_Selected;
        GUIDragNDrop.DragObjectChanged += GUIDragNDrop_DragObjectChanged;
	}

	protected override void OnDisable() {
		base.OnDisable();
		CharacterPartDetailGUIView.Selected -= CharacterPartDetailGUIView_Selected;
        GUIDragNDrop.DragObjectChanged -= GUIDragNDrop_DragObjectChanged;
    }

    private void GUIDragNDrop_DragObjectChanged() {

        var item = GUIDragNDrop.dragObject.container.GetComponent<GUIListItem>().item;
        SetItem(item);
    }


    /// <summary>
    /// Only BattleActionOrderItem values resolve. The first part of the profile character whose
    /// info type equals the action's partType is stored; any other item, or no match, leaves the
    /// current part unchanged.
    /// </summary>
    private void SetItem(object item) {
        var action = item as BattleActionOrderItem;
        if (action == null) {
            return;
        }
        var part = App.instance.profile.character.parts.Where(p => p.info.type == action.partType).FirstOrDefault();
        if (part == null) {
            return;
        }
        _part = part;
        OnDataChanged();
    }

	private void CharacterPartDetailGUIView_Selected(CharacterPart part)
	{
		_part = part;
		OnDataChanged();
	}

	protected override void PrepareData(ref bool changed) {
		if (_part != null) return;
		object item = _defaultItemProperty.Get<object>();
		if (item == null) return;
		changed = true;
        SetItem(item);
	}

    protected override IEnumerable<object> GetDataSources()
    {
        yield return  _defaultItemProperty.GetTarget();
    }

}
}
