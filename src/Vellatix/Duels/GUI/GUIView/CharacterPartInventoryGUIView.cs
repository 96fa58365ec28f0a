/*
 * Drives one inventory slot for a CharacterPart, deciding what a click does from the mode of the
 * enclosing InventoryGUIView, or Details when there is none. OnClick routes to compare-and-equip,
 * breeding, disassembly or the per-type detail popup. OnEnable subscribes to the inventory's
 * view-change event and to ProfileLocalData changes, OnDisable removes both, and either event
 * refreshes the bindings; a view change also plays or rewinds the slot's effect. Flags such as
 * equipped, new and selected are recomputed from the profile on every read.
 */
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
public class CharacterPartInventoryGUIView : GUIItemView
{
    [SerializeField]
    private GUIEffectPlayer _effectPlayer;

    public CharacterPart part
    {
        get
        {
            return GetItem<CharacterPart>();
        }
    }

    public CharacterPartInfo info
    {
        get
        {
            return part.info;
        }
    }

    public bool equipped
    {
        get
        {
            // Matches by id against the equipped parts, so another instance with the same info
            // still counts as not equipped.
            return App.instance.profile.character.parts
                .Select(p => p.id).Contains(part.id);
        }
    }

    private InventoryGUIView inventoryGUI
    {
        get
        {
            return GetComponentInParent<InventoryGUIView>();
        }
    }

    public bool canBeBred
    {
        get
        {
            // Without an enclosing inventory, or before a first breeding part is chosen, nothing
            // can be bred; otherwise only parts sharing the first part's info qualify.
            if (inventoryGUI != null)
            {
                return inventoryGUI.firstBreedingPart != null &&
                    inventoryGUI.firstBreedingPart.info == part.info;
            }
            return false;
        }
    }

    public bool canInteract
    {
        get
        {
            switch (mode)
            {
                case InventoryGUIView.Mode.Breading:
                    return canBeBred;
                case InventoryGUIView.Mode.Disassemble:
                    return true;
                default:
                    return false;
            }
        }
    }

    public bool canBeDisassembled
    {
        get
        {
            return mode == InventoryGUIView.Mode.Disassemble;
        }
    }

    public bool isRegularMode
    {
        get
        {
            return mode == InventoryGUIView.Mode.Details || mode == InventoryGUIView.Mode.CompareEquip;
        }
    }

    public bool isNew
    {
        get
        {
            return CharacterPartUtils.IsNew(part) || hasNewItemsThisType;
        }
    }

    private bool hasNewItemsThisType
    {
        get
        {
            // Only inside a CharacterPartsExtGUIView does a new inventory part of the same type
            // mark this slot as new, so an equipped slot is flagged when any matching inventory
            // part is new.
            return GetComponentInParent<CharacterPartsExtGUIView>() != null &&
                App.instance.profile.inventory.parts
                    .Any(p =>
                        p.info.type == part.info.type &&
                        CharacterPartUtils.IsNew(p));
        }
    }

    public bool isSelected
    {
        get
        {
            var listItem = GetComponent<GUIListItem>();
            // Counts as selected if the list item itself is selected or the list's selected item
            // is this part, but only shows as selected under a
            // GUIInventoryItemSelectableIndicator.
            var selected = listItem.selected || listItem.list.selectedItem == part;
            return selected && GetComponentInParent<GUIInventoryItemSelectableIndicator>() != null;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (inventoryGUI != null)
        {
            inventoryGUI.inventoryViewChanged += InventoryGUI_inventoryViewChanged;
        }
        ProfileLocalData.DataChanged += OnDataChanged;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (inventoryGUI != null)
        {
            inventoryGUI.inventoryViewChanged -= InventoryGUI_inventoryViewChanged;
        }
        ProfileLocalData.DataChanged -= OnDataChanged;
    }

    public InventoryGUIView.Mode mode
    {
        get
        {
            return inventoryGUI != null ? inventoryGUI.mode : InventoryGUIView.Mode.Details;
        }
    }

    public void Equip()
    {
        var part = this.part;
        // Does nothing if the part is already equipped or the profile refuses the equip; views
        // refresh only after VerifyEquip reports success, and the callback's parameter shadows the
        // equipped property.
        if (!equipped && App.instance.profile.Equip(part))
        {
            App.instance.VerifyEquip(part, delegate(bool equipped)
            {
                if (equipped)
                {
                    if (inventoryGUI != null)
                    {
                        inventoryGUI.UpdateView();
                    }
                    OnDataChanged();
                }
            });
        }
    }

    public void OnClick()
    {
        switch (mode)
        {
            case InventoryGUIView.Mode.CompareEquip:
                Compare();
                break;
            case InventoryGUIView.Mode.Breading:
                Breading();
                break;
            case InventoryGUIView.Mode.Disassemble:
                Disassemble();
                break;
            case InventoryGUIView.Mode.Details:
                Details();
                break;
        }
    }

    private void Disassemble()
    {
        if (inventoryGUI != null)
        {
            // Clears the new flag before handing the part to the inventory for disassembly.
            ProfileLocalData.instance.RemoveFromNew(part);
            inventoryGUI.Disassemble(part);
        }
    }

    private void Breading()
    {
        if (inventoryGUI != null)
        {
            inventoryGUI.Breed(part);
        }
    }

    public void Compare()
    {
        // Passes Equip as the confirm action, so equipping from the comparison goes through the
        // same already-equipped and verification checks.
        GUIGame.instance.CompareParts(part, Equip);
    }

    public void Details()
    {
        GUIGame.instance.ShowPartsByType(part.info.type);
    }

    private void InventoryGUI_inventoryViewChanged()
    {
        // Disassemble and Breading modes highlight slots with the effect; any other mode stops it
        // and rewinds it to its start so it can replay from the beginning later.
        if (mode == InventoryGUIView.Mode.Disassemble ||
            mode == InventoryGUIView.Mode.Breading)
        {
            _effectPlayer.PlayEffect();
        }
        else
        {
            _effectPlayer.StopEffect();
            _effectPlayer.SetEffectToStart();
        }
        OnDataChanged();
    }
}
}
