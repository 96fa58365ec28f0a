/*
 * Shows one battle status as an icon tinted by the damage type of its mechanic.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
[RequireComponent(typeof(Image))]
public class CharacterStatusGUIView : GUIItemView
{
    public BattleStatus status
    {
        get
        {
            return GetItem<BattleStatus>();
        }
    }

    public StatusInfo info
    {
        get
        {
            return status.info;
        }
    }

    public GUISpriteInfo icon
    {
        get
        {
            if (info == null)
            {
                return null;
            }

            // Looks for a sprite attached to the status info first and falls back to one on its
            // mechanic; a null info yields no icon.
            var icon = DBUtils.Load<GUISpriteInfo>(info, "Sprite");
            if (icon == null)
            {
                icon = DBUtils.Load<GUISpriteInfo>(info.mechanic, "Sprite");
            }
            return icon;
        }
    }

    public Color color
    {
        get
        {
            return DamageTypeInfo.ByDamageType(info.mechanic.damageType).color;
        }
    }
}
}
