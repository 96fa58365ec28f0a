/*
 * List item for a fake fight that, on Use, passes its action to the player's particle component
 * and, when the running controller is a FakeBattleController, executes the action there.
 */
using UnityEngine;

namespace Vellatix.Duels
{
  public class CharacterActionFakeFightListItem : GUIItemView
  {
    public BattleAction action => (BattleAction)item;
    public BattleActionInfo info => action.info;

    public GUISpriteInfo icon => DBUtils.Load<GUISpriteInfo>(info, "Sprite");

    public void Use()
    {
      Singleton<BattleController>.instance.player1Controller.GetComponentInChildren<BattleCharacterParticles>().OnNextAction(action);
      // For any other controller type, the as-cast gives null, so only the particle response
      // happens.
      var fakeBattle = (Singleton<BattleController>.instance as FakeBattleController);
      if (fakeBattle != null)
      {
        fakeBattle.ExecuteAction(action);
      }
    }
  }
}
