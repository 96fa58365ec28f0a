using Vellatix.Binding;
using Vellatix.UI;
using UnityEngine;

namespace Vellatix.Duels
{
public class BattleResultModificatorGUIItemView : GUIItemView
{
    private BattleResultModificator brm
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
            return brm.info;
        }
    }

    public float value
    {
        get
        {
            return brm.value;
        }
    }

    public string title
    {
        get
        {
            return DBUtils.GetTitle(brm.info);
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
            return partGUIView != null && partGUIView.IsBetter(brm);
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
            return typeView != null ? 
            typeView.GetChangedBattleResultModifierValue(brm.info) :
            value;
        }
    }

    public float changedStatValueDiff
    {
        get
        {
            return Mathf.RoundToInt((changedModifierValue - value) * 10f) / 10f;
        }
    }

    public string changedValuePrefix
    {
        get
        {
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
