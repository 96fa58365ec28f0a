/*
 * Data source over the running battle of BattleController.instance. It exposes all of the battle's
 * actions, plus the subsets owned by the player and by the opponent. It notifies receivers once in
 * Start and again each time BattleController raises OnInited.
 */
using System.Linq;
using Vellatix.Binding;
using Vellatix.UI;
using UnityEngine;

namespace Vellatix.Duels
{
public class DataSourceBattleController : DataSource
{ 
    #region unity

    protected override void OnEnable()
    {
        base.OnEnable();

        BattleController.OnInited += BattleController_OnInited;
    }	

    protected override void OnDisable()
    {
        base.OnDisable();

        BattleController.OnInited -= BattleController_OnInited;
    }	
    #endregion
    #region properties
    public override bool sourceEnabled
    {
        get
        {
            // Uses Unity's object-to-bool conversion, so a missing or destroyed controller
            // instance disables the source.
            return base.sourceEnabled && BattleController.instance;
        }
    }

    public BaseBattle battle
    {
        get
        {
            return BattleController.instance.battle;
        }
    }

    public BattleAction[] allActions
    {
        get
        {
            return battle.actions.ToArray();
        }
    }
    
    public BattleAction[] playerActions
    {
        get
        {
            // Each access copies and filters the actions anew. Actions [player, opponent, player]
            // give two here and one in opponentActions.
            return allActions.Where((a) => a.isPlayer).ToArray();
        }
    }

    public BattleAction[] opponentActions
    {
        get
        {
            return allActions.Where((a) => !a.isPlayer).ToArray();
        }
    }
    #endregion

    #region logic
    void Start()
    {
       OnDataChanged();
    }

    void BattleController_OnInited()
    {
        OnDataChanged();
    }    
    #endregion
}
}
