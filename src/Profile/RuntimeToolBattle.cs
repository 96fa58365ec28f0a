using Vellatix;
using Vellatix.Duels;
using UnityEngine;
using Vellatix.Json;

/// <summary>
/// Cheat panel for ending the current battle
/// </summary>
public class RuntimeToolBattle : RuntimeTool
{
    public override void Show()
    {
        if (Button("End battle"))
        {
            var fightFrames = GameObject.FindObjectOfType<FightFrames>();
            // Ends the fight as a loss for the player.
            fightFrames.EndLootFightPopup(new Fight.FightResult() { isPlayerWin = false });
        }
    }
}
