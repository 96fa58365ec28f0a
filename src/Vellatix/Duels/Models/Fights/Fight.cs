/*
 * Drives a one-on-one duel as a scene singleton. Init starts a coroutine chain. C_ProcessInit
 * waits until the profile has a character. C_StartFight then waits one more frame, sets inited and
 * raises FightCreated. C_Fight follows: it waits half a second, sets started, runs C_SimpleFight
 * and ticks statuses. Static events carry creation, the FightResult built in OnDied, and status
 * ticks to other components. Subclasses replace the init wait, the fight routine and the
 * controller properties. The action lookups map each action's isPlayer flag onto the two
 * controllers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Vellatix.Duels
{
  public class Fight : Singleton<Fight>
  {
    public static event Action FightCreated;
    public static event Action<FightResult> FightFinished;
    public static event Action FightQueueEnded;
    public static event Action<BattleCharacterController[]> DoStatuses;

    [SerializeField] private Transform _playerPosition;
    [SerializeField] private Transform _opponentPosition;
    [SerializeField] private ParticleSystem _fireParticles;

    protected override Fight GetThis()
    {
      return this;
    }

    public Character opponentCharacter { get; protected set; }
    public virtual BattleCharacterController playerCharacterController { get; protected set; }
    public virtual BattleCharacterController opponentCharacterController { get; protected set; }
    public bool started { get; protected set; }
    public bool inited { get; protected set; }
    public virtual FightQueue fightQueue { get { return _fightQueue; } }
    public virtual BattleCharacterController[] allAllyControllers { get { return new[] { playerCharacterController }; } }
    public virtual BattleCharacterController[] allOpponentsControllers { get { return new[] { opponentCharacterController }; } }
    public virtual BattleCharacterController[] allCharacterControllers { get { return new[] { playerCharacterController, opponentCharacterController }; } }

    private Coroutine _initCoroutine;
    private BaseBattle _battle;
    private FightQueue _fightQueue;

    private void OnEnable()
    {
    }

    private void OnDisable()
    {

    }

    /// <summary>
    /// Calling Init again stops the earlier C_Init routine first. This cancels only that routine:
    /// C_StartFight and C_Fight are started as separate coroutines and keep running once C_Init has
    /// reached them.
    /// </summary>
    public void Init(BaseBattle battle) 
    {
      if (_initCoroutine != null) 
        StopCoroutine(_initCoroutine);
      _initCoroutine = StartCoroutine(C_Init(battle));
    }

    protected virtual IEnumerator C_ProcessInit(BaseBattle battle) 
    {
      // Polls once per frame, so inited stays false until the profile character exists.
      while (App.instance == null || App.instance.profile == null || App.instance.profile.character == null) 
        yield return 0;
    }

    private IEnumerator C_Init(BaseBattle battle) 
    {
      inited = false;
      yield return StartCoroutine(C_ProcessInit(battle));
      StartCoroutine(C_StartFight());
    }

    private IEnumerator C_StartFight()
    {
      // Because of this one-frame wait, FightCreated fires on the frame after C_ProcessInit
      // returns.
      yield return 0;
      inited = true;
      CommonUtils.SafeInvoke(FightCreated);
      StartCoroutine(C_Fight());
    }

    protected virtual IEnumerator C_Fight() 
    {
      yield return new WaitForSeconds(0.5f);
      started = true;
      yield return StartCoroutine(C_SimpleFight(_battle, playerCharacterController, opponentCharacterController));
      // The loop has no yield, so it ends within this frame only when DoStatuses handlers drop a
      // health to zero or empty both status lists.
      while (playerCharacterController.health > 0 && opponentCharacterController.health > 0 && (playerCharacterController.statuses.Count > 0 || opponentCharacterController.statuses.Count > 0)) 
      {
        DoStatusesEffects(playerCharacterController, opponentCharacterController);
      }
    }

    public virtual BattleCharacterController GetCharacterController(Character character) { return null; }

    protected IEnumerator C_SimpleFight(BaseBattle currentBattle, BattleCharacterController ally, BattleCharacterController opponent) 
    {
      yield return 0;
    }

    protected virtual void OnDied(BattleCharacterController controller)
    {
      // If the dead controller holds the profile's character, the player lost and isPlayerWin is
      // false; any other death counts as a player win.
      FightResult result = (controller.character == App.instance.profile.character) ? new FightResult() { isPlayerWin = false } : new FightResult() { isPlayerWin = true };
      CommonUtils.SafeInvoke(FightFinished, result);
    }

    protected void DoStatusesEffects(params BattleCharacterController[] characterControllers) 
    {
      CommonUtils.SafeInvoke(DoStatuses, characterControllers);
    }

    /// <summary>
    /// An action with isPlayer true is owned by the player controller and targets the opponent;
    /// false swaps both roles.
    /// </summary>
    public virtual BattleCharacterController GetOwnerOfAction(BattleAction action) { return action.isPlayer ? playerCharacterController : opponentCharacterController; }
    public virtual BattleCharacterController GetTargetOfAction(BattleAction action) { return action.isPlayer ? opponentCharacterController : playerCharacterController; }

    /// <summary>
    /// Returns null when the given controller is neither of the two duelists.
    /// </summary>
    public virtual BattleCharacterController GetOpponentFor(CharacterController controller) 
    {
      BattleCharacterController opponentController = null;
      if (controller == playerCharacterController)
        opponentController = opponentCharacterController;
      else if (controller == opponentCharacterController)
        opponentController = playerCharacterController;
      return opponentController;
    }

    public class FightResult 
    {
      public bool isPlayerWin;
    }
  }
}
