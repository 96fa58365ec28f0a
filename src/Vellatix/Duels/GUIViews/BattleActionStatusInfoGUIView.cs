/*
 * Exposes a StatusInfo list item for binding: its multiplier, duration, mechanic type flags,
 * mechanic title and sprite.
 */
using UnityEngine;

namespace Vellatix.Duels
{
  public class BattleActionStatusInfoGUIView : GUIItemView
  {
    public StatusInfo status => GetItem<StatusInfo>();
    public float baseDamage => status.multiplier;
    public int duration => status.duration;
    public BattleValueType type => status.mechanic.type;

    public bool isOffensive => type == BattleValueType.Offensive;

    public bool isDefensive => type == BattleValueType.Defensive;

    public string statusName => DBUtils.GetTitle(status.mechanic);

    public StatusMechanicInfo statusMechanic => status.mechanic;

    public GUISpriteInfo sprite
    {
      get
      {
        // A sprite on the status itself wins; when it has none, the mechanic's "Sprite" is used,
        // and null comes back if neither has one.
        var sprite = DBUtils.Load<GUISpriteInfo>(status, "Sprite");
        if (sprite == null)
        {
          sprite = DBUtils.Load<GUISpriteInfo>(statusMechanic, "Sprite");
        }
        return sprite;
      }
    }
  }
}
