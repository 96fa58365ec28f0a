/*
 * Fight variant whose fight routine only waits half a second. Actions are fed in by hand through
 * AddAction into a private queue created in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
  public class FightFake : Fight
  {
    public BattleActionInfo[] allActionsInfos { get {return new BattleActionInfo[0]; } }

    protected override void Awake()
    {
      base.Awake();
      _fakeQueue = FightQueue.Create(new BattleAction[0]);
    }

    public void AddAction(BattleActionInfo actionInfo) 
    {
      // Builds the action by JSON-decoding a dictionary whose only key, info, carries the action
      // info's name.
      BattleAction action = JsonCodingUtils.CreateDecoding<BattleAction>(new Dictionary<string, object> { { "info", actionInfo.name } });
      _fakeQueue.Add(action);
    }

    private FightQueue _fakeQueue;

    protected override IEnumerator C_Fight()
    {
      yield return new WaitForSeconds(0.5f);
    }

    protected IEnumerator C_FakeFight(CharacterController ally, CharacterController opponent) 
    {
      yield return 0;
    }
  }
}
