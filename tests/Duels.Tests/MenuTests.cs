/*
 * Drives the running game from a GameSession and checks menu behaviour: tab paging, the menu
 * character, ranking handler registration, a runtime tool and loading screens, plus a new player's
 * tutorial. Each test polls with RunUntil until a UI condition holds. It then acts by invoking
 * click handlers or button events directly, and asserts on frames, popups and the profile. Some
 * tests read or overwrite private fields by reflection to reach states the UI cannot.
 * TutorialTests starts its session with newDevice set so that login begins the tutorial, and it
 * walks named step buttons of the current frame in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vellatix;
using Vellatix.Duels;
using Xunit;
using Object = UnityEngine.Object;

namespace Duels.Tests
{
    /// <summary>
    /// Inherits GameSession, so RunUntil, Tap and Popup used below come from there and each test
    /// starts in an already running game.
    /// </summary>
    public class MenuTests : GameSession
    {
        [Fact]
        public void TappingAMainMenuTabShowsItsPage()
        {
            RunUntil(() => GUIFrames.instance.IsShowed(DB.GetItem<GUIFrameInfo>("MainMenu", true)));
            var menu = GUIFrames.instance.GetCurrentFrame().GetComponent<MainMenuGUIView>();
            RunUntil(() => menu.showed);
            var pages = menu.GetComponentInChildren<ScrollrectAutoCloser>();
            var tabs = menu.transform.Find("Tabs").GetComponentsInChildren<MainMenuTabGUIView>();
            var tab = tabs.First(t => t.tab != menu.selectedTab);
            // The target normalized scroll position is the tab's index over the last index, e.g. 4
            // tabs with the chosen tab at index 2 gives 2/3 ≈ 0.667; the float cast keeps integer
            // division from giving 0.
            float page = Array.IndexOf(tabs, tab) / (float)(tabs.Length - 1);
            // The pages must start away from the target, or the later wait would pass without the
            // click doing anything.
            Assert.True(Math.Abs(pages.horizontalNormalizedPosition - page) > 0.01f);

            // Calls every click handler on the tab directly, so no event-system raycast or pointer
            // position is needed.
            foreach (var handler in tab.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(new PointerEventData(EventSystem.current));

            // Waits until the scroll animation settles within 0.001 of the tab's page.
            RunUntil(() => Math.Abs(pages.horizontalNormalizedPosition - page) < 0.001f);
            Assert.Same(tab.tab, menu.selectedTab);
            Assert.True(tab.selected);
        }

        [Fact]
        public void TheMenuSceneShowsThePlayersCharacter()
        {
            RunUntil(() => ProfileCharacterView.instance != null && ProfileCharacterView.instance.characterViewCreated);

            Assert.NotNull(GameObject.Find("Menu").GetComponent<MenuPlacement>());
            Assert.True(MenuPlacement.instance.character.activeInHierarchy);
            Assert.False(MenuPlacement.instance.crate.activeSelf);
            Assert.Same(App.instance.profile.character, ProfileCharacterView.instance.character);
        }

        [Fact]
        public void TheMenuShownAgainKeepsOneRankingHandler()
        {
            var mainMenu = DB.GetItem<GUIFrameInfo>("MainMenu", true);
            RunUntil(() => GUIFrames.instance.IsShowed(mainMenu) && GUIFrames.instance.GetCurrentFrame().GetComponent<MainMenuGUIView>().loaded);
            // Opens another frame and closes it, so the main menu is shown a second time.
            GUIGame.instance.ShowClanCreateScreen();
            RunUntil(() => GUIFrames.instance.IsShowed(DB.GetItem<GUIFrameInfo>("ClanCreate", true)));
            GUIFrames.instance.GetCurrentFrame().Close();
            RunUntil(() => GUIFrames.instance.IsShowed(mainMenu) && GUIFrames.instance.GetCurrentFrame().GetComponent<MainMenuGUIView>().loaded);

            // Reads the private static OnRefresh delegate by reflection; after two showings
            // exactly one of its handlers may target MainMenuGUIView, so showing the menu again
            // must not subscribe twice.
            var refresh = (Delegate)typeof(RankingController).GetField("OnRefresh", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Single(refresh.GetInvocationList(), d => d.Target is MainMenuGUIView);
        }

        [Fact]
        public void RestoringTheShownCharacterKeepsItCreated()
        {
            RunUntil(() => ProfileCharacterView.instance != null && ProfileCharacterView.instance.characterViewCreated);
            ProfileCharacterView.instance.Restore();
            // Runs one frame at 60 fps after Restore, so the check also covers work done on the
            // next update.
            PlayerLoop.RunFrame(1f / 60f);
            Assert.True(ProfileCharacterView.instance.characterViewCreated);
        }

        [Fact]
        public void TheCharacterPopupClosesWithNoMenuCharacter()
        {
            RunUntil(() => ProfileCharacterView.instance != null && ProfileCharacterView.instance.characterViewCreated);
            // Destroys the menu character first, so closing the popup must work with no
            // ProfileCharacterView present.
            Object.Destroy(ProfileCharacterView.instance.gameObject);
            var popup = DB.GetItem<GUIPopupInfo>("Character", true);
            GUIPopups.instance.Show(popup, ShowOptions.None, App.instance.profile.character);
            RunUntil(() => Popup<CharacterGUIView>() != null && Popup<CharacterGUIView>().showed);
            // Tapping Close only after the loading overlay is gone keeps the overlay from covering
            // the popup.
            RunUntil(() => !GUIPopups.instance.IsShowed(DB.GetItem<GUIPopupInfo>("LoadingOverlay", true)));
            Tap(Popup<CharacterGUIView>(), "Close");

            // Passes only when both the popup and the loading overlay are hidden.
            RunUntil(() => !GUIPopups.instance.IsShowed(popup) && !GUIPopups.instance.IsShowed(DB.GetItem<GUIPopupInfo>("LoadingOverlay", true)));
        }

        [Fact]
        public void TheRuntimeToolsPartsReplacementPutsTheReplacementPartsOnTheCharacter()
        {
            RunUntil(() => GUIFrames.instance.IsShowed(DB.GetItem<GUIFrameInfo>("MainMenu", true)) && GUIFrames.instance.GetCurrentFrame().GetComponent<MainMenuGUIView>().loaded);
            // Waits until GUILayout has drawn an entry with a non-null key labelled
            // RuntimeToolCharacter.
            RunUntil(() => GUILayout.drawn.Any(b => b.Key != null && b.Value == "RuntimeToolCharacter"));
            foreach (var label in new[] { "RuntimeToolCharacter", "Load from parts replacements" })
            {
                // Each press is followed by a frame so the next label, shown by the first press,
                // gets drawn before it is pressed.
                GUILayout.Press(label);
                PlayerLoop.RunFrame(1f / 60f);
            }
            var replacements = GameDefaults.instance.partsReplacements.replacementParts;
            // Every part on the character must have an info found in the replacement parts.
            Assert.All(App.instance.profile.character.parts, p => Assert.Contains(p.info, replacements));
        }

        [Fact]
        public void BackToTheMenuShowsTheChosenLoadingScreenForALocationWithoutOne()
        {
            RunUntil(() => GUIFrames.instance.IsShowed(DB.GetItem<GUIFrameInfo>("MainMenu", true)));
            var location = App.instance.profile.currentLocation;
            // Clears the location's private _loadingScreen, so the location has no loading screen
            // of its own.
            typeof(LocationInfo).GetField("_loadingScreen", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(location, null);
            bool fight = false, menu = false;
            // Loads a battle first, so the menu load below returns from a fight.
            SceneLoader.instance.LoadBattle(location, () => fight = true);
            RunUntil(() => fight);
            var shown = new List<GUIPopupInfo>();
            // Records each popup shown while the menu loads; the handler is removed in finally so
            // a failed wait does not leave it on the static event for other tests.
            GUIPopups.afterShow += shown.Add;
            try
            {
                SceneLoader.instance.LoadMenu(location, null, () => menu = true);
                RunUntil(() => menu);
            }
            finally
            {
                GUIPopups.afterShow -= shown.Add;
            }
            // The default loading screen must be among the popups shown.
            Assert.Contains(GameDefaults.instance.defaultLoadingScreen, shown);
        }
    }

    // a new player: a fresh client's device id is unknown to the server stand-in, whose login answers with a tutorial
    public class TutorialTests : GameSession
    {
        /// <summary>
        /// The session counts as ready once the TutorialMenu frame is shown; newDevice gives the
        /// client a device id the server does not know.
        /// </summary>
        public TutorialTests() : base(ready: () => GUIFrames.instance != null && GUIFrames.instance.IsShowed(Frame("TutorialMenu")), newDevice: true)
        {
        }

        static GUIFrameInfo Frame(string name) { return DB.GetItem<GUIFrameInfo>(name, true); }

        /// <summary>
        /// Finds the path under the current frame and fails with the path and frame name if it is
        /// missing or inactive, then fires the button's onClick.
        /// </summary>
        static void Tap(string path)
        {
            var frame = GUIFrames.instance.GetCurrentFrame().transform;
            var target = frame.Find(path);
            Assert.True(target != null && target.gameObject.activeInHierarchy, path + " not shown on " + frame.name);
            target.GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>
        /// Plays one tutorial battle from the versus screen to the win screen and taps Continue.
        /// </summary>
        void Fight()
        {
            RunUntil(() => Object.FindObjectsOfType<VersusGUIView>().Any(v => v.showed && v.item != null));
            Object.FindObjectOfType<VersusGUIView>().transform.Find("Fight").GetComponent<Button>().onClick.Invoke();
            // The 60 passed to RunUntil gives the battle more room to finish than the default
            // wait.
            RunUntil(() => BattleController.instance != null && BattleController.instance.battleEnded, 60);
            // The battle must be the tutorial kind, not a regular one.
            Assert.IsType<TutorialBattle>(BattleController.instance.battle);
            RunUntil(() => GUIFrames.instance.IsShowed(Frame("TutorialWin")));
            Tap("Continue");
        }

        [Fact]
        public void TheTutorialTipShowsAndIsKeptDoneOnceConfirmed()
        {
            RunUntil(() => Object.FindObjectsOfType<TutorialStepGUIView>().Any(v => v.showed));
            var tip = Object.FindObjectOfType<TutorialStepGUIView>();
            Assert.Equal("Tap the buttons below to go on.", tip.transform.Find("Text").GetComponent<Text>().text);

            tip.transform.Find("Ok").GetComponent<Button>().onClick.Invoke();

            // Checked right after the click with no frame run, so hiding the tip, completing its
            // step and saving must all happen in the click itself.
            Assert.False(tip.showed);
            Assert.True(tip.step.IsCompleted());
            // The completed step's name must be saved under the DuelsData player-prefs key.
            Assert.Contains("TutorialMenuTip", PlayerPrefs.GetString("DuelsData"));
        }

        [Fact]
        public void ANewPlayerGoesThroughTheTutorialToTheMainMenu()
        {
            Assert.True(App.instance.isTutorial);
            // Steps are tapped in order; Tap asserts each button is active, so a step shown out of
            // order fails with its path.
            Tap("Step1/Next");
            Tap("Step2/Fight");
            Fight();

            RunUntil(() => GUIFrames.instance.IsShowed(Frame("TutorialMenu")));
            Tap("Step3/Next");
            Tap("Step4/Next");
            Tap("Step5/Next");
            Tap("Step6/Next");
            Tap("Step7/Fight");
            Fight();

            RunUntil(() => GUIFrames.instance.IsShowed(Frame("TutorialMenuCrate")));
            Tap("Step8/Next");
            Tap("Step9/Next");
            Tap("Step10/Open");
            RunUntil(() => GUIFrames.instance.IsShowed(Frame("TutorialMenuCratePart")) && Object.FindObjectsOfType<RewardGUIView>().Any(v => v.showed));
            var preview = Object.FindObjectOfType<RewardGUIView>();
            preview.transform.Find("Choose").GetComponent<Button>().onClick.Invoke();
            // Choosing in the reward preview stores that part as the tutorial's chosen part.
            Assert.Same(preview.part, App.instance.tutorial.chosenPart);

            RunUntil(() => GUIFrames.instance.IsShowed(Frame("TutorialMenu")));
            var name = GUIFrames.instance.GetCurrentFrame().transform.Find("Step11/Name").GetComponent<InputField>();
            name.text = "Newbie";
            // Setting text does not raise onEndEdit, so it is invoked by hand to hand the name
            // over.
            name.onEndEdit.Invoke(name.text);
            Tap("Step11/Accept");

            RunUntil(() => GUIFrames.instance.IsShowed(Frame("MainMenu")));
            // No reward popup may be left over the main menu.
            Assert.Null(Popup<RewardGUIView>());
            Assert.False(App.instance.isTutorial);
            Assert.NotEmpty(ShopController.instance.crateReceipts);
            // The name and the chosen part are checked on the server's profile, not only on the
            // client.
            var profile = ServerProfile();
            Assert.Equal("Newbie", (string)profile["name"]);
            Assert.Contains(preview.part.id, profile["character"]["parts"].AsArray().Select(p => (string)p["__id"]));
        }
    }
}
