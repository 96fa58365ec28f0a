/*
 * UI button handlers that launch the later tutorial battles. Each loads the battle's location
 * scene and, once loaded, shows that battle's versus screen.
 */
using UnityEngine;

namespace Vellatix.Duels
{
  public class TutorialLootBattleButton : MonoBehaviour
  {
    /// <summary>
    /// LootBattle1 starts battle2 and LootBattle2 starts battle3.
    /// </summary>
    public void LootBattle1()
    {
      SceneLoader.instance.LoadBattle(TutorialController.instance.tutorial.battle2.location, delegate {
        GUIGame.instance.ShowVersusScreen(BattleOpponentsPair.FromBattle(TutorialController.instance.tutorial.battle2));
      });
    }
    
    public void LootBattle2()
    {
      SceneLoader.instance.LoadBattle(TutorialController.instance.tutorial.battle3.location, delegate {
        GUIGame.instance.ShowVersusScreen(BattleOpponentsPair.FromBattle(TutorialController.instance.tutorial.battle3));
      });
    }
  }
}
