/*
 * Drives the client's session and its server round trips. Login starts once every app module has
 * loaded: the response builds the shared `profile` (plus a `tutorial` when the server sends one),
 * initialises the balance, shop and sync controllers, and loads the menu scene. Almost every
 * public method follows one pattern. It shows the loading overlay and calls a `GameServer` request
 * with a callback. The callback hides the overlay, then either shows the exception text or applies
 * the response JSON to `profile` and refreshes the views. The verify methods confirm local edits
 * with the server and restart the whole login through `ReBegin` when the server rejects them, so
 * local state is rebuilt from the server's copy.
 */
using System;
using System.Linq;
using Vellatix.Json;
using UnityEngine;

namespace Vellatix.Duels {
/// <summary>
/// Other code reaches the single live instance through `App.instance`; the methods below also use
/// that accessor internally when touching `profile`.
/// </summary>
public class App : Singleton<App> {
    //
    // Events
    //
    public static event Action OnStartApp;
    /// <summary>
    /// Raised only after a non-tutorial login and after `CompleteTutorial` succeeds, which is when
    /// the balance, shop and sync controllers have just been initialised; a tutorial login does not
    /// raise it.
    /// </summary>
    public static event Action OnLoginSuccess;
    /// <summary>
    /// Raised from the error overlay's close callback, so listeners run when the player dismisses
    /// the login error rather than when it arrives.
    /// </summary>
    public static event Action OnLoginError;
    /// <summary>
    /// Raised by `RefreshRanked`, which `RankingGroup` calls right after showing a ranking group.
    /// </summary>
    public static event Action OnRankingOpens;
    //
    // Member data
    //
    public Profile profile;
    /// <summary>
    /// Filled once in `Awake` from the `ProfileUniqueIdentifier` module; the setter below can
    /// overwrite it later.
    /// </summary>
    string _profileIdentifier;
    //
    // Properties
    //
    public Tutorial tutorial {
        get;
        set;
    }

    public bool isTutorial {
        get {
            // `ReferenceEquals` tests the reference itself, bypassing any equality operator
            // overload on `Tutorial`.
            return !ReferenceEquals(tutorial, null);
        }
    }

    public string profileIdentifier {
        get {
            return _profileIdentifier;
        }
        set {
            _profileIdentifier = value;
        }
    }
    //
    // Unity events
    //
    protected override void Awake() {
        base.Awake();
        // Caps rendering at 60 frames per second for the whole application.
        UnityEngine.Application.targetFrameRate = 60;
        // The identifier module must already be available during `Awake`, since the identifier is
        // read here rather than after `OnAllModulesLoaded`.
        ProfileUniqueIdentifier identifierModule = AppModules.GetInstance<ProfileUniqueIdentifier>();
        _profileIdentifier = identifierModule.GetIdentifier();
    }
    //
    // Overriden methods
    //
    protected override App GetThis() {
        return this;
    }
    //
    // Events
    //
    void OnEnable() {
        // Login starts only once every module has reported loading. Each subscription is undone in
        // `OnDisable`, so an enable/disable cycle never leaves a duplicate handler.
        AppModules.OnAllModulesLoaded += Begin;
        SceneBase.SceneReady += OnSceneReady;
    }

    void OnDisable() {
        AppModules.OnAllModulesLoaded -= Begin;
        SceneBase.SceneReady -= OnSceneReady;
    }

    void OnSceneReady() {
        // Hides the loading popup of the profile's current location; this relies on `profile`
        // having been set by a completed login before any scene reports ready.
        GUIPopupInfo loadingPopup = profile.currentLocation.loadingScreen;
        GUIPopups.instance.Hide(loadingPopup);
    }
    //
    // Life Cycle
    //
    void Begin() {
        CommonUtils.SafeInvoke(OnStartApp);
        GUIGame.instance.ShowDefaultLoadingScreen();
        // The callback has three outcomes: an exception, an error, or a normal response that may
        // carry a tutorial.
        GameServer.instance.Login(
            (response) => {
                if(response.isException) {
                    UnityEngine.Debug.LogError(PrintUtils.PrettyPrint(response.exception));
                    // The overlay's close action fires `OnLoginError`, so the error is shown
                    // before listeners react.
                    GUIGame.instance.ShowErrorOverlay("Error", response.exception.text, () => {
                        CommonUtils.SafeInvoke(OnLoginError);
                    });
                }
                else if(response.isError) {
                    UnityEngine.Debug.LogError(PrintUtils.PrettyPrint(response.exception));
                    GUIGame.instance.ShowErrorOverlay("Error", response.exception.text, () => {
                        CommonUtils.SafeInvoke(OnLoginError);
                    });
                }
                else {
                    // A tutorial login reads the profile nested under "tutorial" and skips
                    // controller setup and `OnLoginSuccess`; `CompleteTutorial` performs both
                    // later.
                    if(response.json.ContainsKey("tutorial")) {
                        profile = new Profile(response.json.GetChild("tutorial").GetChild("profile"));
                        tutorial = new Tutorial(response.json.GetChild("tutorial"));
                    }
                    else {
                        profile = new Profile(response.json.GetChild("profile"));
                        BalanceController.instance.Init(response.json.GetChild("balance"));
                        ShopController.instance.Init(response.json.GetChild("shop"));
                        SyncController.instance.Init(response.json.GetChild("profile"));
                        CommonUtils.SafeInvoke(OnLoginSuccess);
                    }
                    // Inside a fight scene no menu is loaded and only the default loading screen
                    // is hidden. Otherwise the current location's menu loads behind the default
                    // loading screen and then opens the main menus.
                    if(!SceneLoader.isFightScene) {
                        SceneLoader.instance.LoadMenu(profile.currentLocation,
                            GameDefaults.instance.defaultLoadingScreen,
                            GUIGame.instance.MainMenus);
                    }
                    else {
                        GUIGame.instance.HideDefaultLoadingScreen();
                    }
                }
            }
        );
    }

    void ReBegin() {
        // Dropping the profile first means the next login response rebuilds it completely instead
        // of merging into stale local data.
        App.instance.profile = null;
        Begin();
    }

    #region Tutorials

    /// <summary>
    /// Needs an active tutorial, because `tutorial.chosenPart.id` is sent with the request.
    /// </summary>
    public void CompleteTutorial(string name) {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.CompleteTutorial(name, tutorial.chosenPart.id,
            response => {
                GUIGame.instance.HideLoadingOverlay();
                // Continues only when `ServerErrors.ShowError` returns false. The success path
                // then repeats the non-tutorial login steps, and opens the main menus directly
                // instead of going through the scene loader.
                if(!ServerErrors.ShowError(response)) {
                    tutorial = null;
                    profile = new Profile(response.json.GetChild("profile"));
                    BalanceController.instance.Init(response.json.GetChild("balance"));
                    ShopController.instance.Init(response.json.GetChild("shop"));
                    SyncController.instance.Init(response.json.GetChild("profile"));
                    CommonUtils.SafeInvoke(OnLoginSuccess);
                    GUIGame.instance.UpdateAllViews();
                    GUIGame.instance.MainMenus();
                }
            }
        );
    }
    #endregion
    #region General Actions

    /// <summary>
    /// Refreshes the views, closes every open popup and custom canvas, then reloads the current
    /// location's menu scene and shows the main menu once it is loaded.
    /// </summary>
    public void CloseAllAndGoToMainMenu() {
        GUIGame.instance.UpdateAllViews();
        // Both close loops iterate over lists returned by the GUI singletons.
        GUIPopups.instance.GetCurrentPopups().ForEach(popup => popup.Close());
        GUICustomCanvases.instance.GetCurrentCustomCanvases().ForEach(canvas => canvas.Close());
        SceneLoader.instance.LoadMenu(profile.currentLocation, GUIGame.instance.ShowMainMenu);
    }

    #endregion
    #region Rename

    /// <summary>
    /// Only `isException` is treated as failure. On success the returned "characterChanges" update
    /// the character in place, and the ranking is refreshed so the new name shows there.
    /// </summary>
    public void RenameCharacter(string name) {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.RenameCharacter(name,
            (response) => {
                GUIGame.instance.HideLoadingOverlay();
                if(response.isException) {
                    GUIGame.instance.ShowErrorOverlay(response.exception.text);
                }
                else {
                    App.instance.profile.character.Update(response.json.GetChild("characterChanges"));
                    RankingController.instance.Refresh();
                    GUIGame.instance.UpdateAllViews();
                }
            }
        );
    }

    #endregion
    #region Facebook

    /// <summary>
    /// Shows no loading overlay. The callback runs after either outcome, so callers always get
    /// control back, even after an error.
    /// </summary>
    public void RegisterFacebook(string facebookId, string name, System.Action callback) {
        GameServer.instance.RegisterFacebook(facebookId, name, (response) => {
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else {
                App.instance.profile.character.Update(response.json.GetChild("characterChanges"));
            }
            CommonUtils.SafeInvoke(callback);
        });
    }
    #endregion
    #region Opponent

    public void ShowOpponent() {
        // Passes `reroll = false`, so the server is asked for an opponent without a reroll.
        GetOpponent(false, (opponentCharacter) => {
            GUIGame.instance.ShowVersusScreen(BattleOpponentsPair.FromOpponent(opponentCharacter));
        });
    }

    /// <summary>
    /// `onComplete` runs only when the request succeeds; on an exception the player sees the error
    /// overlay and the caller is never called back.
    /// </summary>
    public void GetOpponent(bool reroll, Action<Character> onComplete) {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.Opponent(reroll, (response) => {
            GUIGame.instance.HideLoadingOverlay();
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else {
                var opponent = response.json.GetDecoding<Character>("opponent");
                CommonUtils.SafeInvoke(onComplete, opponent);
            }
        });
    }
    #endregion

    #region Battle

    /// <summary>
    /// Pass `withLoadingOverlay = false` when the caller already manages its own overlay; the same
    /// flag controls both showing and hiding it.
    /// </summary>
    public void StartRandomBattle(bool forceLoad, Action<LootBattle> onComplete, bool withLoadingOverlay = true) {
        if(withLoadingOverlay) {
            GUIGame.instance.ShowLoadingOverlay();
        }
        GameServer.instance.LootBattle(response => {
            if(withLoadingOverlay) {
                GUIGame.instance.HideLoadingOverlay();
            }
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else {
                var battle = new LootBattle(response.json.GetChild("battle"));
                if(response.json.ContainsKey("rewards")) {
                    // Rewards are optional. When present they are decoded from the top-level
                    // "rewards" key into a list on the battle.
                    var rewards = Reward.GetRewardDecodings(response.json, "rewards");
                    battle.rewards = rewards.ToList();
                    // The key is the winstreak currency's name followed by "@Value": for a
                    // currency named "streak" it is "streak@Value". Every reward gets the same
                    // flag, true exactly when that value is 0.
                    if(response.json.ContainsKey(GameDefaults.instance.winstreakCurrency.name + "@Value")) {
                        battle.rewards.ForEach(r => r.isWinstreakReward = response.json.GetInt32(GameDefaults.instance.winstreakCurrency.name + "@Value") == 0);
                    }
                }
                // Stores the battle's crate reward on the profile before the scene loads, so it is
                // already set when the battle scene starts.
                App.instance.profile.unclaimedReward = battle.crateReward;
                // `onComplete` receives the battle only after the battle scene has finished
                // loading.
                SceneLoader.instance.LoadBattle(battle.location, forceLoad, () => {
                    CommonUtils.SafeInvoke(onComplete, battle);
                });
            }
        });
    }

    public void StartRankedBattle(string groupId, string enemyId) {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.RankedBattle(groupId, enemyId,
            response => {
                GUIGame.instance.HideLoadingOverlay();
                if(response.isException) {
                    GUIGame.instance.ShowErrorOverlay(response.exception.text);
                }
                else {
                    // The whole response is decoded as the battle, and the versus screen is shown;
                    // no scene is loaded here.
                    var battle = new RankedBattle(response.json);
                    GUIGame.instance.ShowVersusScreen(BattleOpponentsPair.FromBattle(battle));
                }
            }
        );
    }

    /// <summary>
    /// Only failures are surfaced; a successful response is not read.
    /// </summary>
    public void StartMassBattle(int amount) {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.MassBattle(amount,
            response => {
                GUIGame.instance.HideLoadingOverlay();
                if(response.isException) {
                    GUIGame.instance.ShowErrorOverlay(response.exception.text);
                }
            }
        );
    }

    public void StartDungeon(bool forceLoad) {
        GUIGame.instance.ShowLoadingOverlay();
        // Sends the same loot-battle request as `StartRandomBattle`. The dungeon itself is picked
        // on the client, at random from every `DungeonInfo` in `DB`.
        GameServer.instance.LootBattle(response => {
            GUIGame.instance.HideLoadingOverlay();
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else {
                var dungeon = new Dungeon(DB.GetItems<DungeonInfo>().RandomItem());
                var battle = new DungeonBattle(response.json, dungeon);
                // The versus screen opens before the scene load starts, and the load completes
                // with an empty callback.
                GUIGame.instance.ShowVersusScreen(BattleOpponentsPair.FromBattle(battle));
                App.instance.profile.unclaimedReward = battle.crateReward;
                SceneLoader.instance.LoadBattle(battle.location, forceLoad, () => {
                });
            }
        });
    }

    public void StartFakeBattle() {
        GUIGame.instance.ShowLoadingOverlay();
        // Sends the random-battle request and reports only failures; the battle data in a
        // successful response is not used.
        GameServer.instance.RandomBattle(response => {
            GUIGame.instance.HideLoadingOverlay();
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
        });
    }

    public void CompleteRandomBattle(bool loot) {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.CompleteRandomBattle(loot, response => {
            GUIGame.instance.HideLoadingOverlay();
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else {
                // Staying put requires both looting and a "crate" key: changes are applied if
                // present and the views refresh. Any other success (no loot, or no crate) returns
                // to the main menu.
                if(loot && response.json.ContainsKey("crate")) {
                    if(response.json.ContainsKey("changes")) {
                        App.instance.profile.ApplyChanges(response.json.GetChild("changes"));
                    }
                    GUIGame.instance.UpdateAllViews();
                }
                else {
                    CloseAllAndGoToMainMenu();
                }
            }
        });
    }

    public void CompleteRankedBattle() {
        // Finishing a ranked battle needs no server call; it only returns to the main menu.
        CloseAllAndGoToMainMenu();
    }

    public void OpenCrate() {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.OpenCrate((response) => {
            GUIGame.instance.HideLoadingOverlay();
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else {
                // Changes are applied and the views refreshed before the rewards screen opens, so
                // it sits over up-to-date views. The unclaimed reward is cleared only after the
                // screen is shown.
                if(response.json.ContainsKey("changes")) {
                    App.instance.profile.ApplyChanges(response.json.GetChild("changes"));
                }
                GUIGame.instance.UpdateAllViews();
                var crateJson = response.json.GetChild("crate");
                GUIGame.instance.ShowRewardsScreen(crateJson.CreateDecoding<Crate>());
                App.instance.profile.unclaimedReward = null;
            }
        });
    }

    public void BuyCrate(string receipt) {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.BuyCrate(receipt, response => {
            GUIGame.instance.HideLoadingOverlay();
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else if(response.json.ContainsKey("error")) {
                GUIGame.instance.ShowErrorOverlay(response.json.GetString("error"));
            }
            else {
                // The crate is stored as unclaimed and menu placement rechecked before popups
                // close. Closing the crate frame reverses this and reopens the shop.
                App.instance.profile.unclaimedCrate = response.json.GetDecoding<Crate>("crate");
                MenuPlacement.instance.Check();
                GUIPopups.instance.HideAll();
                profile.OpenCrate();
                GUIGame.instance.ShowCrateFrame(() => {
                    App.instance.profile.unclaimedCrate = null;
                    MenuPlacement.instance.Check();
                    GUIGame.instance.ShowShopPopup();
                });
            }
        });
    }

    public void ApplyCrate(string id) {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.ApplyCrate(id, (response) => {
            GUIGame.instance.HideLoadingOverlay();
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else {
                // Equips the inventory part with the given id; `FirstOrDefault` yields null when
                // no inventory part has that id. The server's part data is applied next, then
                // change listeners are fired.
                App.instance.profile.Equip(App.instance.profile.inventory.parts.FirstOrDefault(p => p.id == id));
                App.instance.profile.character.ApplyParts(response.json);
                App.instance.profile.character.FireOnChanged();

                CloseAllAndGoToMainMenu();
            }
        });
    }

    public void BuyActionCrate() {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.BuyActionCrate(response => {
            GUIGame.instance.HideLoadingOverlay();
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else {
                var action = response.json.GetDecoding<ProfileAction>("action");
                // Owned actions are matched by `info`. A match is replaced through `ChangeAction`,
                // otherwise the new action is added, so the profile keeps at most one entry for
                // each action info found this way.
                var owned = profile.actions.FirstOrDefault(a => a.info == action.info);
                if(owned != null) {
                    profile.ChangeAction(owned, action);
                }
                else {
                    profile.AddAction(action);
                }
                GUIPopups.instance.HideAll();
                GUIGame.instance.ShowActionCratePopup(action);
            }
        });
    }

    public void ApplyActionCrate() {
        // Needs no server call; it only returns to the main menu.
        CloseAllAndGoToMainMenu();
    }

    public void CancelCrate() {
        // The server response is ignored; no overlay and no error handling.
        GameServer.instance.CancelCrate((response) => {
        });
    }

    public void BuyDev(string sku) {
    }
    #endregion
    #region Purchase

    /// <summary>
    /// `result` receives false on an exception. Otherwise it gets the response's "verified" flag,
    /// which defaults to false when the key is missing. Views refresh only for a verified purchase.
    /// </summary>
    public void VerifyPurchase(string receipt, Action<bool> result) {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.Buy(receipt,
            response => {
                GUIGame.instance.HideLoadingOverlay();
                if(response.isException) {
                    GUIGame.instance.ShowErrorOverlay(response.exception.text);
                    CommonUtils.SafeInvoke(result, false);
                }
                else {
                    var verified = response.json.GetBool("verified", false);
                    if(verified) {
                        GUIGame.instance.UpdateAllViews();
                    }
                    CommonUtils.SafeInvoke(result, verified);
                }
            }
        );
    }
    #endregion
    #region Ranking

    public void RankingGroup() {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.RankingGroup(response => {
            GUIGame.instance.HideLoadingOverlay();
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else {
                // A busy response hides the overlay and shows nothing else.
                if(!response.isBusy) {
                    // Deferred so that, when rewards arrive, the main menu and ranking group open
                    // only after the rewards screen finishes; without rewards it runs at once.
                    Action showRankingGroup = () => {
                        GUIGame.instance.ShowMainMenu();
                        GUIGame.instance.ShowRankingGroup(response.json.GetDecoding<RankingGroup>("group"));
                        RefreshRanked();
                    };
                    if(response.json.ContainsKey("rewards")) {
                        var rewardDecodings = Reward.GetRewardDecodings(response.json, "rewards");
                        // The profile checks the ranked rewards before the rewards screen displays
                        // them.
                        profile.CheckRankedReward(rewardDecodings);
                        GUIGame.instance.ShowRewardsScreen(rewardDecodings.ToList(), showRankingGroup);
                    }
                    else {
                        CommonUtils.SafeInvoke(showRankingGroup);
                    }
                }
            }
        });
    }


    /// <summary>
    /// The callback receives null both on an exception and on a busy server, so callers cannot tell
    /// the two apart. Unlike `RankingGroup`, it decodes the whole response rather than its "group"
    /// child.
    /// </summary>
    public void GetRankingGroup(Action<RankingGroup> onResponse) {
        GameServer.instance.RankingGroup(response => {
            if(response.isException) {
                CommonUtils.SafeInvoke(onResponse, (RankingGroup)null);
            }
            else {
                if(response.isBusy) {
                    CommonUtils.SafeInvoke(onResponse, (RankingGroup)null);
                }
                else {
                    CommonUtils.SafeInvoke(onResponse, response.json.CreateDecoding<RankingGroup>());
                }
            }
        });
    }

    /// <summary>
    /// Same contract as `GetRankingGroup`: null on an exception or a busy response, otherwise the
    /// whole response decoded as a `RankBase`.
    /// </summary>
    public void GetRankBase(Action<RankBase> onResponse) {
        GameServer.instance.RankBase(response => {
            if(response.isException) {
                CommonUtils.SafeInvoke(onResponse, (RankBase)null);
            }
            else {
                if(response.isBusy) {
                    CommonUtils.SafeInvoke(onResponse, (RankBase)null);
                }
                else {
                    CommonUtils.SafeInvoke(onResponse, response.json.CreateDecoding<RankBase>());
                }
            }
        });
    }

    #endregion
    #region Actions

    /// <summary>
    /// Sends the new action order; the server's result is applied to the character, and `callback`
    /// runs only on success.
    /// </summary>
    public void RearrangeActions(BattleActionOrderItem[] actions, Action callback) {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.RearrangeActions(actions, response => {
            GUIGame.instance.HideLoadingOverlay();


            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else if(response.isError) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else {
                profile.character.ApplyActions(response.json);
                CommonUtils.SafeInvoke(callback);
            }
        });
    }
    #endregion
    #region Clan

    /// <summary>
    /// A response with a "clans" list is what the server returns to a player with no clan, so the
    /// callback then receives null instead of a clan.
    /// </summary>
    public void GetClan(Action<Clan> onClan) {
        GameServer.instance.Clan(response => {
            if(response.isException) {
                CommonUtils.SafeInvoke(onClan, (Clan)null);
            }
            else {
                if(response.json.ContainsKey("clans")) {
                    CommonUtils.SafeInvoke(onClan, (Clan)null);
                }
                else {
                    CommonUtils.SafeInvoke(onClan, response.json.GetDecoding<Clan>("clan"));
                }
            }
        });
    }

    public void Clan() {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.Clan(response => {
            GUIGame.instance.HideLoadingOverlay();
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else {
                // Uses the same "clans" test as `GetClan` to choose between the clan search screen
                // and the player's own clan screen.
                if(response.json.ContainsKey("clans")) {
                    GUIGame.instance.ShowClanSearchScreen(response.json.GetDecodings<BaseClan>("clans").ToList());
                }
                else {
                    GUIGame.instance.ShowClanScreen(response.json.GetDecoding<Clan>("clan"));
                }
            }
        });
    }

    /// <summary>
    /// On success the server returns the new clan, which opens straight into the clan screen.
    /// </summary>
    public void CreateClan(string name, IconInfo badgeInfo, CountryInfo countryInfo) {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.CreateClan(name, badgeInfo, countryInfo,
            response => {
                GUIGame.instance.HideLoadingOverlay();
                if(response.isException) {
                    GUIGame.instance.ShowErrorOverlay(response.exception.text);
                }
                else {
                    GUIGame.instance.ShowClanScreen(response.json.GetDecoding<Clan>("clan"));
                }
            }
        );
    }

    public void JoinClan(string cid) {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.JoinClan(cid, response => {
            GUIGame.instance.HideLoadingOverlay();
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else {
                // Closes the most recent popup before opening the joined clan's screen.
                GUIPopups.instance.HideLast();
                GUIGame.instance.ShowClanScreen(response.json.GetDecoding<Clan>("clan"));
            }
        });
    }

    public void LeaveClan(string cid) {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.LeaveClan(cid, response => {
            GUIGame.instance.HideLoadingOverlay();
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else {
                // Clears the profile's clan first; the server replies with a clan list, which
                // opens the search screen.
                App.instance.profile.UpdateClan(null);
                GUIGame.instance.ShowClanSearchScreen(response.json.GetDecodings<BaseClan>("clans").ToList());
            }
        });
    }

    public void ClanInfo(string cid) {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.ClanInfo(cid, response => {
            GUIGame.instance.HideLoadingOverlay();
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else {
                // The whole response is the clan being previewed, shown in an info popup rather
                // than the full clan screen.
                GUIGame.instance.ShowClanInfoPopup(response.json.CreateDecoding<Clan>());
            }
        });
    }

    public void PlayerDetails(string pid) {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.PlayerDetails(pid, response => {
            GUIGame.instance.HideLoadingOverlay();
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else {
                // The whole response is decoded as a `Player` for the profile preview.
                GUIGame.instance.ShowProfilePreview(response.json.CreateDecoding<Player>());
            }
        });
    }

    public void ClanGetFromStorage(string partId) {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.GetFromStorage(partId,
            response => {
                GUIGame.instance.HideLoadingOverlay();
                if(response.isException) {
                    GUIGame.instance.ShowErrorOverlay(response.exception.text);
                }
                else {
                    // Applies the returned parts and fires change listeners, closes the last
                    // popup, then calls `Clan()`, which sends a fresh request to reload the clan
                    // screen.
                    App.instance.profile.character.ApplyParts(response.json);
                    App.instance.profile.character.FireOnChanged();

                    GUIPopups.instance.HideLast();
                    Clan();
                }
            }
        );
    }

    public void WriteToClan(string text) {
        // Fire-and-forget: the response, including any failure, is ignored.
        GameServer.instance.WriteToClan(text, response => {
        });
    }

    public void SendPartToClan(CharacterPart part) {
        // Only the part's id is sent, and the response is ignored.
        GameServer.instance.SendPartToClan(part.id, response => {
        });
    }
    #endregion
    #region Action Level Up

    public void ActionLevelUp(ProfileAction action) {
        // Same as the two-argument overload without a completion callback.
        ActionLevelUp(action, null);
    }

    public void ActionLevelUp(ProfileAction action, Action callback) {
        GUIGame.instance.ShowLoadingOverlay();
        GameServer.instance.LevelUpAction(action.info.name, response => {
            GUIGame.instance.HideLoadingOverlay();
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else {
                ProfileAction updatedAction = response.json.GetDecoding<ProfileAction>("action");
                // The old action object is replaced in the profile but still passed to the
                // level-up screen, which shows the old and new versions side by side.
                App.instance.profile.ChangeAction(action, updatedAction);
                GUIGame.instance.ShowActionLevelUp(new ProfileActionLevelUpContainer(action, updatedAction));
                CommonUtils.SafeInvoke(callback);
            }
        });
    }
    #endregion
    #region Player change actions

    public void VerifyMasteriesChange() {
        // Sends the profile's current masteries. A rejection triggers a full re-login that
        // discards them; acceptance marks them verified on the profile.
        GameServer.instance.VerifyMasteriesChange(App.instance.profile.masteries, response => {
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else {
                var verified = response.json.GetBool("verified", false);
                if(!verified) {
                    ReBegin();
                }
                else {
                    profile.MasteriesVerified();
                }
            }
        });
    }

    public void VerifyEquip(CharacterPart part) {
        VerifyEquip(part, null);
    }

    /// <summary>
    /// `onEquip` gets the verification result even when it is false and a re-login has just
    /// started. On an exception it is never called.
    /// </summary>
    public void VerifyEquip(CharacterPart part, Action<bool> onEquip) {
        GameServer.instance.VerifyEquip(part.id, response => {
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else {
                var verified = response.json.GetBool("verified", false);
                if(!verified) {
                    ReBegin();
                }
                CommonUtils.SafeInvoke(onEquip, verified);
            }
        });
    }

    public void VerifyDisassemble(CharacterPart part) {
        // A rejected disassembly triggers a re-login; an accepted one needs no local change here.
        GameServer.instance.VerifyDisassemble(part.id, response => {
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
            }
            else {
                var verified = response.json.GetBool("verified", false);
                if(!verified) {
                    ReBegin();
                }
            }
        });
    }


    /// <summary>
    /// `complete` hides the overlay and runs `onFinish`. It runs after an exception and after a
    /// verified result. On a rejection `ReBegin` takes over instead, and `onFinish` is not called.
    /// </summary>
    public void VerifyDisassembleSync(CharacterPart part, Action onFinish) {
        GUIGame.instance.ShowLoadingOverlay();
        Action complete = () => {
            GUIGame.instance.HideLoadingOverlay();
            CommonUtils.SafeInvoke(onFinish);
        };
        GameServer.instance.VerifyDisassemble(part.id, response => {
            if(response.isException) {
                GUIGame.instance.ShowErrorOverlay(response.exception.text);
                complete();
            }
            else {
                var verified = response.json.GetBool("verified", false);
                if(!verified) {
                    ReBegin();
                }
                else {
                    if(response.json.ContainsKey("rewards")) {
                        var rewardDecodings = Reward.GetRewardDecodings(response.json, "rewards");
                        // Mastery-point rewards are checked on the profile before the rewards
                        // screen opens; `complete` runs right after the screen is requested,
                        // without waiting for it to close.
                        profile.CheckMasteryPointsReward(rewardDecodings);
                        GUIGame.instance.ShowRewardsScreen(rewardDecodings.ToList());
                    }
                    complete();
                }
            }
        });
    }

    public void RefreshRanked() {
        // Has no server call of its own; it only notifies `OnRankingOpens` listeners.
        CommonUtils.SafeInvoke(OnRankingOpens);
    }
    #endregion

    #region Keys

    public void SyncKeys() {
        // The response is ignored, so success and failure look the same to the caller.
        GameServer.instance.SyncKeys(response => {
        });
    }
    #endregion
}
}
