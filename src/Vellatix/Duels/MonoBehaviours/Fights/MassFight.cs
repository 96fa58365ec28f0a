/*
 * Fight variant for several combatants per side, taken from serialized controller arrays. The
 * single-duelist properties return the first entry of each array, or null when it is empty, and
 * ignore writes. Init waits only one frame, and the fight routine only waits half a second.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace Vellatix.Duels
{
  public class MassFight : Fight
  {
    [SerializeField]
    Transform[] _allyPositions;
    [SerializeField]
    Transform[] _opponentPositions;

    FightQueue[] _fightQueues;

    [SerializeField]
    BattleCharacterController[] _allyContollers;
    [SerializeField]
    BattleCharacterController[] _opponentContollers;

    /// <summary>
    /// Allies come first, then opponents, each in inspector order.
    /// </summary>
    public override BattleCharacterController[] allCharacterControllers
    {
      get
      {
        var controllers = new List<BattleCharacterController>();
        controllers.AddRange(_allyContollers);
        controllers.AddRange(_opponentContollers);
        return controllers.ToArray();
      }
    }

    protected override IEnumerator C_ProcessInit(BaseBattle battle)
    {
      yield return 0;
    }

    protected override IEnumerator C_Fight()
    {
      yield return new WaitForSeconds(0.5f);
    }

    public override BattleCharacterController opponentCharacterController
    {
      get { return _opponentContollers.FirstOrDefault(); }
      protected set { }
    }
    /// <summary>
    /// The base allAllyControllers and allOpponentsControllers still wrap only these first entries.
    /// </summary>
    public override BattleCharacterController playerCharacterController
    {
      get { return _allyContollers.FirstOrDefault(); }
      protected set { }
    }
  }
}
