/*
 * Item view for one BattleResultModificator. It provides the modifier's title, value and sign
 * prefix, plus comparison values taken from enclosing part views. isBetter asks a parent
 * CharacterPartGUIView, and changed values come from a parent CharacterPartTypeDetailGUIView; both
 * are looked up on each access.
 */
using Vellatix.Binding;
using Vellatix.UI;
using UnityEngine;

namespace Vellatix.Duels
{
public class BattleResultModificatorGUIItemView : GUIItemView
{
    private BattleResultModificator modificator
    {
        get
        {
            return GetItem<BattleResultModificator>();
        }
    }

    public BattleResultModificatorInfo info
    {
        get
        {
            return modificator.info;
        }
    }

    public float value
    {
        get
        {
            return modificator.value;
        }
    }

    public string title
    {
        get
        {
            return DBUtils.GetTitle(modificator.info);
        }
    }

    CharacterPartGUIView partGUIView
    {
        get
        {
            return GetComponentInParent<CharacterPartGUIView>();
        }
    }

    public string prefixSymbol
    {
        get
        {
            return info.hasPrefixSymbol ? "+" : string.Empty;
        }
    }

    public bool isBetter
    {
        get
        {
            return partGUIView != null && partGUIView.IsBetter(modificator);
        }
    }

    CharacterPartTypeDetailGUIView typeView
    {
        get
        {
            return GetComponentInParent<CharacterPartTypeDetailGUIView>();
        }
    }

    public float changedModifierValue
    {
        get
        {
            // Without a type view, the changed value equals value, so the difference is 0 and both
            // isChangedBetter and isChangedWorse are false.
            return typeView != null ? 
            typeView.GetChangedBattleResultModifierValue(modificator.info) :
            value;
        }
    }

    public float changedStatValueDiff
    {
        get
        {
            // Rounds the difference to one decimal: 17.26 against 15 gives 22.6, which rounds to
            // 23 and then becomes 2.3.
            return Mathf.RoundToInt((changedModifierValue - value) * 10f) / 10f;
        }
    }

    public string changedValuePrefix
    {
        get
        {
            // Only a rise gets an explicit plus sign.
            return isChangedBetter ? "+" : string.Empty;
        }
    }

    public bool isChangedWorse
    {
        get
        {
            return changedModifierValue < value;
        }
    }

    public bool isChangedBetter
    {
        get
        {
            return changedModifierValue > value;
        }
    }
}
}
