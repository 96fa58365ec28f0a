/*
 * Test harness that swaps the scene's BattleController for a FakeBattleController. After login, it
 * fetches a random battle from the game server and opens it. The fetched battle is kept in a
 * static field shared by all instances; a non-null value blocks new requests until
 * OnBattleFinished clears it. When the controller reports OnInited, each test context listed in
 * the inspector is shown.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Vellatix;
using Vellatix.Duels;

namespace Vellatix.Duels
{
public class FakeBattleTester : MonoBehaviour 
{
    public bool usePlayerOne = true;

    public static BaseBattle battle;

    void OnEnable()
    {
        BattleController.OnBattleFinished += BattleController_OnBattleFinished;
        App.OnLoginSuccess += App_OnLoginSuccess;

        BattleController.OnInited += BattleController_OnInited;
    }

    void OnDisable()
    {
        BattleController.OnBattleFinished -= BattleController_OnBattleFinished;
        App.OnLoginSuccess -= App_OnLoginSuccess;

        BattleController.OnInited -= BattleController_OnInited;
    }	

    void Awake()
    {
        var controller = FindObjectOfType<BattleController>();
        if(controller != null)
            StartCoroutine(C_FakeInit(controller));
    }

    IEnumerator C_FakeInit(BattleController controller)
    {
        // The positions and the GameObject are read before Destroy, because the component is gone
        // afterwards.
        var p1Pos = controller.player1Position;
        var p2Pos = controller.player2Position;
        var go = controller.gameObject;
        Destroy(controller);
        // Destroy takes effect at the end of the frame. Waiting one frame lets the fake controller
        // be added after the real one is removed.
        yield return 0;
        var fakeController = go.AddComponent<FakeBattleController>();
        fakeController.usePlayerOne = this.usePlayerOne;
        fakeController.FakeInit(p1Pos, p2Pos);
    }

    void BattleController_OnBattleFinished(BaseBattle otherBattle)
    {
        battle = null;
    }

    void App_OnLoginSuccess()
    {
        if (battle != null) 
            return;
        GUIGame.instance.ShowLoadingOverlay();
        // The loading overlay is shown before the request and hidden first in the callback,
        // whatever the outcome.
        GameServer.instance.RandomBattle((response) =>
            {
                GUIGame.instance.HideLoadingOverlay();
                if (response.isException)
                    GUIGame.instance.ShowErrorOverlay(response.exception.text);
                else if(response.isError)
                    GUIGame.instance.ShowErrorOverlay(response.exception.text);
                else
                {
                    // The battle is built and the versus screen shown only after the scene for the
                    // profile's current location has loaded.
                    SceneLoader.instance.LoadBattle(App.instance.profile.currentLocation, () =>
                        {
                            battle = new LootBattle(response.json);
                            GUIGame.instance.ShowVersusScreen(BattleOpponentsPair.FromBattle(battle));    
                        });                    
                }
            });
    }

    [SerializeField]
    GUIContextInfo[] _testContexts;

    void BattleController_OnInited()
    {
        _testContexts.ForEach((c) =>
            {
                GUIContexts.instance.Show(c);
            });
    }	
}
}
