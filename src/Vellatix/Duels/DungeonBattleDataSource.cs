/*
 * Dungeon view of the current battle. dungeonBattle, currentBattle and the first, second and third
 * battle accessors all return the battle from the base class, so their completion and win flags
 * agree with one another.
 */
using Vellatix.Binding;
using Vellatix.Duels;
using UnityEngine;

namespace Vellatix.Duels
{
public class DungeonBattleDataSource : BattleDataSource
{
    public DungeonBattleDataSource()
    {
    }

    public BaseBattle dungeonBattle
    {
        get
        {
            return battle;
        }
    }

    public override bool sourceEnabled
    {
        get
        {
            // Overrides the base check, so receivers stay enabled even when no battle exists and
            // the properties below may return null.
            return true;
        }
    }

    public BaseBattle currentBattle
    {
        get
        {
            return dungeonBattle == null ? null : dungeonBattle;
        }
    }

    public bool isCompleted
    {
        get
        {
            // Completed here simply means a battle is present.
            return dungeonBattle != null;
        }
    }

    public BaseBattle firstBattle
    {
        get
        {
            return dungeonBattle;
        }
    }

    public BaseBattle secondBattle
    {
        get
        {
            return dungeonBattle;
        }
    }

    public BaseBattle thirdBattle
    {
        get
        {
            return dungeonBattle;
        }
    }

    public bool isFirstBattleCompleted
    {
        get
        {
            return firstBattle != null;
        }
    }

    public bool isSecondBattleCompleted
    {
        get
        {
            return secondBattle != null;
        }
    }

    public bool isThirdBattleCompleted
    {
        get
        {
            return thirdBattle != null;
        }
    }

    public bool isFirstBattleWon
    {
        get
        {
            // The completion check short-circuits, so isWin is read only when the battle is
            // non-null.
            return isFirstBattleCompleted && firstBattle.isWin;
        }
    }

    public bool isSecondBattleWon
    {
        get
        {
            return isSecondBattleCompleted && secondBattle.isWin;
        }
    }

    public bool isThirdBattleWon
    {
        get
        {
            return isThirdBattleCompleted && thirdBattle.isWin;
        }
    }

    public bool needNewDungeonBattle
    {
        get
        {
            return true;
        }
    }
}
}
