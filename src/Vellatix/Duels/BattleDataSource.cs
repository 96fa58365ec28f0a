/*
 * Exposes the battle held by BattleController.instance. The source counts as enabled only while
 * that battle is non-null, and Start raises one initial notification for receivers.
 */
using Vellatix.Binding;
using Vellatix.Duels;
using UnityEngine;

namespace Vellatix.Duels
{
public class BattleDataSource : DataSource
{
    public BattleDataSource()
    {
    }

    public BaseBattle battle
    {
        get
        {
            return BattleController.instance.battle;
        }
    } 

    public override bool sourceEnabled
    {
        get
        {
            return battle != null;
        }
    }

    protected virtual void Start()
    {
        OnDataChanged();
    }
}
}
