/*
 * Exposes fields of the BattleAction behind a list entry for binding; valueType reads "Damage" for
 * Offensive actions and "Heal" for any other type.
 */
using UnityEngine;

using Vellatix.UI;

namespace Vellatix.Duels
{
  public class BattleActionGUIView : GUIItemView
  {
    public BattleAction action => GetItem<BattleAction>();

    public BattleActionInfo info => action.info;

    public string damageType => info.damageType.ToString();

    public int value => action.value;

    public CharacterStatInfo affectedStatInfo => info.affectedStat;

    public string valueType => info.type == BattleValueType.Offensive ? "Damage" : "Heal";
  }
}
