/*
 * Exposes a bound CharacterPart as read-only properties for data-bound UI: titles, type, quality,
 * rarity, stat, battle action, a status prefix and affix lists. Every property reads through
 * GetItem, so values track whatever item is currently bound rather than a stored copy. The two
 * IsBetter overloads hand the comparison to a CharacterPartCompareGUIView found up the hierarchy,
 * so the better-than highlighting only works when this view sits inside one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
public class CharacterPartGUIView : GUIItemView
{
    public CharacterPart part
    {
        get
        {
            return GetItem<CharacterPart>();
        }
    }

    public string partName
    {
        get
        {
            return DBUtils.GetTitle(part.info);
        }
    }

    public CharacterPartInfo info
    {
        get
        {
            return part.info;
        }
    }

    public CharacterPartTypeInfo typeInfo
    {
        get
        {
            return info.type;
        }
    }

    public QualityInfo quality
    {
        get
        {
            return part.quality;
        }
    }

    public CharacterStatInfo statInfo
    {
        get
        {
            return part.statInfo;
        }
    }

    public string statName
    {
        get
        {
            return statInfo.name;
        }
    }

    public int statValue
    {
        get
        {
            return part.statValue;
        }
    }

    public int qualityIndex
    {
        get
        {
            // Shifts the zero-based quality index to one-based for display, so index 0 shows as 1.
            return part.quality.index + 1;
        }
    }

    public Color rarityColor
    {
        get
        {
            return part.rarity.color;
        }
    }

    public string rarityTitle
    {
        get
        {
            return DBUtils.GetTitle(part.rarity);
        }
    }

    public BattleActionInfo battleActionInfo
    {
        get
        {
            return part.action.info;
        }
    }

    public bool havePrefix
    {
        get
        {
            return part.battleActionStatusInfo != null;
        }
    }

    public string typeTitle
    {
        get
        {
            return DBUtils.GetTitle(part.info.type);
            
        }
    }

    /// <summary>
    /// Formats the mechanic's template with duration as {0} and multiplier as {1}; it dereferences
    /// battleActionStatusInfo, so bind it only where havePrefix is true.
    /// </summary>
    public string prefixDescription
    {
        get
        {
            return string.Format(
                part.battleActionStatusInfo.mechanic.description_temp,
                part.battleActionStatusInfo.duration,
                part.battleActionStatusInfo.multiplier);
        }
    }

    public List<object> affixes
    {
        get
        {
            // Resistances come first, then battle result modifiers, each in list order, merged
            // into one untyped list so a single bound list view can show both kinds.
            var list = new List<object>();
            list.AddRange(resistances.Cast<object>());
            list.AddRange(battleResultModifiers.Cast<object>());
            return list;
        }
    }

    public List<ResistanceAffix> resistances
    {
        get
        {
            return part.resistances;
        }
    }

    public List<BattleResultModificator> battleResultModifiers
    {
        get
        {
            return part.battleResultModifiers;
        }
    }

    public bool hasResistances
    {
        get
        {
            return resistances != null && resistances.Count > 0;
        }
    }

    public bool hasBattleResultModifiers
    {
        get
        {
            return battleResultModifiers != null && battleResultModifiers.Count > 0;
        }
    }

    public int mpdpoints
    {
        get
        {
            return part.mpdpoints;
        }
    }

    /// <summary>
    /// Returns false when neither this object nor any ancestor carries a
    /// CharacterPartCompareGUIView; GetComponentInParent also checks this object itself.
    /// </summary>
    private bool GetCompareGUIView(out CharacterPartCompareGUIView compareGUIView)
    {
        compareGUIView = GetComponentInParent<CharacterPartCompareGUIView>();
        if (compareGUIView == null)
        {
            return false;
        }
        return true;
    }

    public bool IsBetter(ResistanceAffix affix)
    {
        CharacterPartCompareGUIView gui;
        // Short-circuits to false outside a compare view, so the compare view is only called when
        // one was found.
        return GetCompareGUIView(out gui) && gui.IsBetter(part, affix);
    }

    public bool IsBetter(BattleResultModificator modificator)
    {
        CharacterPartCompareGUIView gui;
        return GetCompareGUIView(out gui) && gui.IsBetter(part, modificator);
    }
}
}
