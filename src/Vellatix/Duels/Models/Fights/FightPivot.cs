/*
 * Fallback starter for the fight scene. Once the profile character exists and one second has
 * passed, it starts a fake or a random battle if no battle with a second character is set.
 */
using UnityEngine;
using System.Collections;

namespace Vellatix.Duels
{
  public class FightPivot: Singleton<FightPivot>
  {
    [SerializeField]
    bool _fake;

    protected override FightPivot GetThis()
    {
      return this;
    }

    private IEnumerator Start()
    {
      while (App.instance == null || App.instance.profile == null || App.instance.profile.character == null)
        yield return 0;
      // The battle is read before the one-second wait, so a battle assigned during that wait is
      // not seen.
      var battle = BattleController.instance.battle;
      yield return new WaitForSeconds(1f);
      if (battle == null || battle.player2Character == null)
      {
        if (_fake)
          App.instance.StartFakeBattle();
        else
          App.instance.StartRandomBattle(false, (lootBattle) => { }, true);
        yield break;
      }
    }
  }
}
