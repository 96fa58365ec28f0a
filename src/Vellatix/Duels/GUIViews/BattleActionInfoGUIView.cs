/*
 * Exposes a BattleActionInfo list item's damage type, affected stat and a "Damage" or "Heal" label
 * for binding.
 */
using UnityEngine;

namespace Vellatix.Duels
{
  public class BattleActionInfoGUIView : GUIItemView
  {
    public BattleActionInfo info => GetItem<BattleActionInfo>();

    public string damageType => info.damageType.ToString();

    public int value => 999;

    public CharacterStatInfo affectedStatInfo => info.affectedStat;

    public string valueType => info.type == BattleValueType.Offensive ? "Damage" : "Heal";
  }
}
