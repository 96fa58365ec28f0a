/*
 * Exposes a battle's actions as a snapshot array plus player-only and opponent-only subsets. The
 * battle is read from a delegate at Start and again on each PrepareData. A non-null battle that
 * differs from the held one replaces the snapshot, clears both cached subsets and raises
 * OnDataChanged. The subset properties filter the snapshot on first read and cache the result.
 */
using System.Linq;
namespace Vellatix.Duels
{
  public class DataTranslatorFightQueue : Vellatix.Binding.DataTranslator
  {
    #region Properties

    [UnityEngine.SerializeField]
    [PropertyDelegateSettings(typeof(IDataSource), typeof(BaseBattle))]
    private Vellatix.PropertyDelegate _queueSource;

    public BattleAction[] allActions
    {
      get; private set;
    }

    private BaseBattle _battle;

    private BattleAction[] _playerActions;

    private BattleAction[] _opponentActions;

    /// <summary>
    /// The source stays disabled until a battle has been read.
    /// </summary>
    public override bool sourceEnabled => base.sourceEnabled && _battle != null;
    public BattleAction[] playerActions
    {
      get
      {
        if(_playerActions == null || _playerActions.Length == 0)
        {
          // An empty cached array counts as unset, so a side with no actions is refiltered on
          // every read.
          _playerActions = GetFilteredActions(true);
        }
        return _playerActions;
      }
    }

    public BattleAction[] opponentActions
    {
      get
      {
        if (_opponentActions == null || _opponentActions.Length == 0)
        {
          _opponentActions = GetFilteredActions(false);
        }
        return _opponentActions;
      }
    }
    #endregion

    #region Private Methods
    
    private BattleAction[] GetFilteredActions(bool isPlayer)
    {
      if(allActions == null || allActions.Length == 0)
      {
        // With no snapshot, both subsets come out empty rather than null.
        return new BattleAction[0];
      }
      return allActions
        .Where(a => a.isPlayer == isPlayer)
        .ToArray();
    }

    private void Start()
    {
      var battle = _queueSource.Get<BaseBattle>();
      if (battle != null)
      {
        _battle = battle;
        // ToArray takes a copy, so actions added to the battle later are not seen until a
        // different battle object arrives.
        allActions = _battle.actions.ToArray();

        OnDataChanged();
      }
    }

    protected override System.Collections.Generic.IEnumerable<object> GetDataSources()
    {
      yield return _queueSource.GetTarget();
    }

    protected override void PrepareData(ref bool changed)
    {
      BaseBattle battle = _queueSource.Get<BaseBattle>();
      // The same battle object gives no refresh, even if its action list has grown since the
      // snapshot.
      if (battle == null || _battle == battle)
      {
        return;
      }

      _battle = battle;
      allActions = _battle.actions.ToArray();
      _playerActions = null;
      _opponentActions = null;

      OnDataChanged();
      changed = true;
    }

    #endregion
  }
}
