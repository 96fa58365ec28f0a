/*
 * Binding source for the battle screen that tracks elapsed match seconds and the latest player and
 * opponent actions from the static events of BattleController. Handlers are attached in OnEnable
 * and detached in OnDisable. OnInited resets the clock and restarts a one-second countdown
 * coroutine. A committed action that differs from that side's stored action is stored, announced
 * with OnDataChanged and plays that side's effect at a random tilt. Properties derived from the
 * controller return null while no controller instance exists.
 */
using System.Collections;
using Vellatix.Binding;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
  public class BattleGUIView : Vellatix.Binding.DataSource
  {
    #region Properties

    private int _secondsOfMatch;
    public int secondsOfMatch => _secondsOfMatch;

    public BattleCharacterController player1Controller => Singleton<BattleController>.instance == null ? null : Singleton<BattleController>.instance.player1Controller;

    public BattleCharacterController player2Controller => Singleton<BattleController>.instance == null ? null : Singleton<BattleController>.instance.player2Controller;

    public BattleController battleController => Singleton<BattleController>.instance;

    public BaseBattle battle => battleController == null ? null : battleController.battle;

    public BattleAction currentPlayerAction { get; private set; }

    public BattleAction currentOpponentAction { get; private set; }

    public bool isDungeon => battle is DungeonBattle;

    /// <summary>
    /// Read this only when isDungeon is true; for any other battle the cast yields null and the
    /// access throws.
    /// </summary>
    public CharacterInfo opponentCharacterInfo => (battle as DungeonBattle).dungeon.info.bossCharacter;

    [SerializeField]
    private GUIEffect _playerEffect;
    [SerializeField]
    private GUIEffect _opponentEffect;
    [SerializeField]
    [MessageDelegateSettings]
    private Vellatix.MessageDelegate[] _onInitedDelegates;
    /// <summary>
    /// Bounds in degrees for the random Z tilt of a played effect; the defaults give anything from
    /// -10 to 10.
    /// </summary>
    [SerializeField]
    private float _minZAngle = -10;
    [SerializeField]
    private float _maxZAngle = 10;

    #endregion

    #region Methods

    protected override void OnEnable()
    {
      base.OnEnable();
      BattleController.OnInited += BattleController_OnInited;
      BattleController.OnActionCommitted += BattleController_OnActionCommitted;
      BattleController.OnCharacterDefeated += BattleController_OnCharacterDefeated;
    }

    protected override void OnDisable()
    {
      base.OnDisable();
      // The events are static, so detaching here stops a disabled view from still receiving and
      // reacting to battle events.
      BattleController.OnInited -= BattleController_OnInited;
      BattleController.OnActionCommitted -= BattleController_OnActionCommitted;
      BattleController.OnCharacterDefeated -= BattleController_OnCharacterDefeated;
    }

    private void Start()
    {
      // Both effects start at progress 0 so nothing is shown before the first action.
      if (_playerEffect != null)
      {
        _playerEffect.SetProgress(true, 0);
      }
      if (_opponentEffect != null)
      {
        _opponentEffect.SetProgress(true, 0);
      }
      _secondsOfMatch = 0;
      OnDataChanged();
    }

    private void BattleController_OnCharacterDefeated(BattleCharacterController obj)
    {
      OnDataChanged();
    }

    private void BattleController_OnInited()
    {
      _secondsOfMatch = 0;
      _onInitedDelegates.TryInvoke();
      // Stopping by name first ensures a repeated OnInited leaves only one countdown running.
      StopCoroutine("C_Countdown");
      StartCoroutine("C_Countdown");
      OnDataChanged();
    }

    private void BattleController_OnActionCommitted(BattleAction action)
    {
      // Repeats of the stored action are ignored, so the same action does not replay the effect.
      if (action.isPlayer && action != currentPlayerAction)
      {
        currentPlayerAction = action;
        OnDataChanged();
        PlayEffect(_playerEffect);
      }
      else if (!action.isPlayer && action != currentOpponentAction)
      {
        currentOpponentAction = action;
        OnDataChanged();
        PlayEffect(_opponentEffect);
      }
    }

    private void PlayEffect(GUIEffect effect)
    {
      if (effect != null)
      {
        effect.SetProgress(true, 0);
        effect.transform.rotation = Quaternion.Euler(0, 0, Random.Range(_minZAngle, _maxZAngle));
        effect.Play(true);
      }
    }

    private IEnumerator C_Countdown()
    {
      // Ticks once per second until the controller reports the battle ended; the counter rises
      // after each wait, so the first update comes one second in.
      while (!Singleton<BattleController>.instance.battleEnded)
      {
        yield return new WaitForSeconds(1);
        _secondsOfMatch++;
        OnDataChanged();
      }
    }

    #endregion
  }
}
