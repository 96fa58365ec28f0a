/*
 * Shows the end-of-fight frame or popup. While enabled, it listens to Fight.FightFinished and to
 * BattleController's end-result event and turns both into a FightResult. It then picks the screen
 * from the current battle's type and the win flag.
 */
using UnityEngine;

namespace Vellatix.Duels
{
  public class FightFrames : MonoBehaviour
  {
    [Header("Loot fight")]
    [SerializeField]
    GUIFrameInfo _lootWinFrame;
    [SerializeField]
    GUIPopupInfo _lootLosePopup;
    [SerializeField]
    GUIFrameInfo _tutorialWinFrame;

    [Header("Ranked fight")]
    [SerializeField]
    GUIPopupInfo _rankedWinPopup;
    [SerializeField]
    GUIPopupInfo _rankedLosePopup;

    [Header("Others")]
    [SerializeField]
    GUIPopupInfo _dungeonBattleMiddleWin;

    void OnEnable()
    {
      Fight.FightFinished += OnFightFinished;
      // The boolean end event is wrapped into a FightResult so both sources share OnFightFinished.
      BattleController.EndBattleResultEvent += BattleController_EndBattleResultEvent;
    }

    void OnDisable()
    {
      Fight.FightFinished -= OnFightFinished;
      BattleController.EndBattleResultEvent -= BattleController_EndBattleResultEvent;
    }

    private void BattleController_EndBattleResultEvent(bool isPlayerWin)
    {
      OnFightFinished(new Fight.FightResult() { isPlayerWin = isPlayerWin });
    }

    public void OnFightFinished(Fight.FightResult result)
    {
      // Ranked battles are checked first. Any battle that is neither ranked nor tutorial,
      // including a null battle, falls through to the loot screens.
      if (BattleController.instance.battle is RankedBattle)
      {
        EndRankedFightPopup(result);
      }
      else if (BattleController.instance.battle is TutorialBattle)
      {
        // Tutorial battles show the win frame whatever the result says.
        GUIFrames.instance.Show(_tutorialWinFrame);
      }
      else
      {
        EndLootFightPopup(result);
      }
    }

    public void EndLootFightPopup(Fight.FightResult result)
    {
      if (result.isPlayerWin)
      {
        // A loot win gets a full frame, while a loss gets only a popup.
        GUIFrames.instance.Show(_lootWinFrame);
      }
      else
      {
        GUIPopups.instance.Show(_lootLosePopup);
      }
    }

    public void EndDungeonBattlePopup(Fight.FightResult result)
    {
    }

    public void EndRankedFightPopup(Fight.FightResult result)
    {
      if (result.isPlayerWin)
      {
        GUIPopups.instance.Show(_rankedWinPopup);
      }
      else
      {
        GUIPopups.instance.Show(_rankedLosePopup);
      }
    }
  }
}
