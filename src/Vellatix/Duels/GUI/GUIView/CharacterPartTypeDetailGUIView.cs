/*
 * Backs the popup that lists every part of one type and previews swapping the equipped part for a
 * chosen one. The list starts with the equipped part of that type, followed by inventory parts of
 * the type and padded with blank placeholders. SelectPart stores the choice, clears its new flag
 * and refreshes; the GetChanged methods then project the character's stat, resistance and battle
 * result modifier totals as if the selected part replaced the equipped one. Character changes
 * trigger a refresh while the view is enabled, and HideForm raises the static OnPartTypePopupHide
 * event before closing its popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Vellatix.Duels
{
public class CharacterPartTypeDetailGUIView : GUIItemView
{
    private CharacterPart _selectedPart;

    public static event Action OnPartTypePopupHide;

    public CharacterPartTypeInfo type
    {
        get
        {
            // Before any explicit selection the type comes from the bound item; afterwards it
            // follows the selected part, which then decides the list contents and the default
            // part.
            return _selectedPart != null ? selectedPart.info.type : GetItem<CharacterPartTypeInfo>();
        }
    }

    public List<object> parts
    {
        get
        {
            var parts = new List<object>();
            parts.Add(defaultPart);
            var dependentParts = Singleton<App>.instance.profile.inventory.parts
                .Where(p => p.info.type == type).ToList();
            // Sorts inventory parts by statValue and then reverses them, so the final order
            // depends on ArrayUtils.Sort's direction; the equipped part is not in this list and
            // stays first.
            ArrayUtils.Sort(dependentParts, p => p.statValue);
            dependentParts.Reverse();
            parts.AddRange(dependentParts.Select(p => (object)p));
            // Pads to six entries with empty objects: the equipped part plus 3 inventory parts
            // gives 4, so 2 placeholders follow; with 5 or more inventory parts the count is zero
            // or negative and nothing is added.
            var emptySlots = 6 - parts.Count;
            for (int i = 0; i < emptySlots; i++)
            {
                parts.Add(new object());
            }
            return parts;
        }
    }

    public CharacterPart defaultPart
    {
        get
        {
            return Singleton<App>.instance.profile.character.parts.Where(p => p.info.type == type).FirstOrDefault();
        }
    }

    public CharacterPart selectedPart
    {
        get
        {
            // Falls back to the equipped part of the type, which can be null when none is
            // equipped.
            return _selectedPart != null ? _selectedPart : defaultPart;
        }
        set
        {
            _selectedPart = value;
        }
    }

    public CharacterPartTypeInfo selectedPartType
    {
        get
        {
            return selectedPart.info.type;
        }
    }

    public bool isSelectedWeapon
    {
        get
        {
            return selectedPartType == GameDefaults.instance.weaponType;
        }
    }

    public bool isSelectedOffhand
    {
        get
        {
            return selectedPartType == GameDefaults.instance.offhandType;
        }
    }

    public bool isSelectedHelmet
    {
        get
        {
            return selectedPartType == GameDefaults.instance.helmetType;
        }
    }

    public bool isSelectedShoulders
    {
        get
        {
            return selectedPartType == GameDefaults.instance.shouldersType;
        }
    }

    public bool isSelectedBody
    {
        get
        {
            return selectedPartType == GameDefaults.instance.bodyType;
        }
    }

    public bool isSelectedHands
    {
        get
        {
            return selectedPartType == GameDefaults.instance.handsType;
        }
    }

    public bool isSelectedLegs
    {
        get
        {
            return selectedPartType == GameDefaults.instance.legsType;
        }
    }

    public bool isSelectedBoots
    {
        get
        {
            return selectedPartType == GameDefaults.instance.bootsType;
        }
    }

    public bool canBeInteracted
    {
        get
        {
            // False while the equipped part is shown, so actions such as disassembly apply only to
            // a different, chosen part.
            return selectedPart != defaultPart;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Singleton<App>.instance.profile.character.OnChanged += Character_OnChanged;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Singleton<App>.instance.profile.character.OnChanged -= Character_OnChanged;
    }

    private void Character_OnChanged()
    {
        OnDataChanged();
    }

    public void SelectPart(CharacterPart newPart)
    {
        selectedPart = newPart;
        ProfileLocalData.instance.RemoveFromNew(selectedPart);
        OnDataChanged();
    }

    public void HideForm()
    {
        GUIPopup popup = GetComponentInParent<GUIPopup>();
        if(popup == null)
        {
            return;
        }

        // Listeners such as CharacterPartsExtGUIView are notified before the popup is hidden.
        CommonUtils.SafeInvoke(OnPartTypePopupHide);
        GUIPopups.instance.Hide(popup.info);
    }

    public int GetChangedStatValue(CharacterStatInfo statInfo)
    {
        // The equipped part of the selected part's type is what a swap would remove. First
        // requires the character to have an entry for statInfo, or it throws.
        var equippedPart = selectedPart == null ? defaultPart : Singleton<App>.instance.profile.character.parts
                        .Where(p => p.info.type == selectedPart.info.type).FirstOrDefault();
        var stat = Singleton<App>.instance.profile.character.stats
                        .Where(s => s.info == statInfo).First();
        var value = stat.value;
        // Example: stat 50 where the equipped part gives 10 to it and the selected part gives 15
        // yields 50 - 10 + 15 = 55; if the selected part is the equipped one both terms cancel and
        // 50 is returned.
        if (equippedPart != null && equippedPart.statInfo == statInfo)
        {
            value -= equippedPart.statValue;
        }
        if (selectedPart != null && selectedPart.statInfo == statInfo)
        {
            value += selectedPart.statValue;
        }
        return value;
    }

    public int GetChangedResistanceValue(ResistanceAffixInfo resistanceInfo)
    {
        var equippedPart = selectedPart == null ? defaultPart : Singleton<App>.instance.profile.character.parts
                        .Where(p => p.info.type == selectedPart.info.type).FirstOrDefault();
        var ra = Singleton<App>.instance.profile.character.resistances
                    .Where(r => r.info == resistanceInfo).First();

        // Same projection for one resistance: subtract the equipped part's value for it and add
        // the selected part's, each only when that part carries the resistance.
        var value = ra.value;
        if (equippedPart != null)
        {
            if (equippedPart.resistances.Select(r => r.info).Contains(resistanceInfo))
            {
                value -= equippedPart.resistances.Where(r => r.info == resistanceInfo).First().value;
            }
        }
        if (selectedPart != null)
        {
            if (selectedPart.resistances.Select(r => r.info).Contains(resistanceInfo))
            {
                value += selectedPart.resistances.Where(r => r.info == resistanceInfo).First().value;
            }
        }
        return value;
    }

    public float GetChangedBattleResultModifierValue(BattleResultModificatorInfo brmInfo)
    {
        var equippedPart = selectedPart == null ? defaultPart : Singleton<App>.instance.profile.character.parts
                        .Where(p => p.info.type == selectedPart.info.type).FirstOrDefault();

        var brm = Singleton<App>.instance.profile.character.modifiers.Where(r => r.info == brmInfo).First();

        // Same projection for a battle result modifier, in float; the character must have an entry
        // for brmInfo or First throws.
        var value = brm.value;
        if (equippedPart != null)
        {
            if (equippedPart.battleResultModifiers.Select(r => r.info).Contains(brmInfo))
            {
                value -= equippedPart.battleResultModifiers.Where(r => r.info == brmInfo).First().value;
            }
        }
        if (selectedPart != null)
        {
            if (selectedPart.battleResultModifiers.Select(r => r.info).Contains(brmInfo))
            {
                value += selectedPart.battleResultModifiers.Where(r => r.info == brmInfo).First().value;
            }
        }
        return value;
    }

    public void Disassemble()
    {
        // Passes no completion callback and refreshes straight after the call.
        Inventory.Disassemble(selectedPart, null);
        OnDataChanged();
    }
}
}
