using UnityEngine;
using System.Collections;

namespace Vellatix.Duels
{
  public class FightFake : Fight
  {
    public BattleActionInfo[] allActionsInfos { get {return new BattleActionInfo[0]; } }

    protected override void Awake()
    {
      base.Awake();
    }

    public void AddAction(BattleActionInfo actionInfo) 
    {
      BattleAction action = null;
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
