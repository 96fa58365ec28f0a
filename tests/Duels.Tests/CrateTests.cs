/*
 * Buys and opens crates through the Store popup and the crate frame, checking results in both the
 * client profile and the server's profile JSON. Store and BuyInStore are shared with the other
 * classes here. Each of those classes seeds the server profile differently through the GameSession
 * base constructor: one with no owned action cards, one with a single key. Tests wait on frames
 * and popups with RunUntil and press named buttons with Tap.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Vellatix;
using Vellatix.Duels;
using Xunit;
using Object = UnityEngine.Object;

namespace Duels.Tests
{
    // crates bought for keys in the Store popup, as its buttons buy them
    public class CrateTests : GameSession
    {
        // the Store popup over the main menu, its crates listed
        internal static ShopDataSource Store()
        {
            RunUntil(() => GUIFrames.instance.IsShowed(DB.GetItem<GUIFrameInfo>("MainMenu", true)));
            GUIGame.instance.ShowShopPopup();
            // The popup counts as ready only once all three crate entries are listed.
            RunUntil(() => Popup<ShopDataSource>() != null && Popup<ShopDataSource>().GetComponentsInChildren<CrateShopGUIView>().Length == 3);
            return Popup<ShopDataSource>();
        }

        internal static void BuyInStore(string crate)
        {
            // Clicks the listed crate's own button to open its detail popup, then buys from that
            // popup.
            Store().GetComponentsInChildren<CrateShopGUIView>().First(c => c.info.name == crate).GetComponent<Button>().onClick.Invoke();
            RunUntil(() => Popup<CrateShopGUIView>() != null && Popup<CrateShopGUIView>().showed);
            Tap(Popup<CrateShopGUIView>(), "Buy");
        }

        [Fact]
        public void CrateBoughtForKeysOpensIntoItsPartsAndTheChosenOneSwapsWithTheWornOne()
        {
            BuyInStore("RareCrate");
            RunUntil(() => GUIFrames.instance.IsShowed(DB.GetItem<GUIFrameInfo>("MainMenuCrate", true)));
            Tap(GUIFrames.instance.GetCurrentFrame(), "Open");
            RunUntil(() => Popup<RewardGUIView>() != null && Popup<RewardGUIView>().showed);
            // A RareCrate opens into two part rewards, and the purchase leaves 3 keys on both
            // server and client.
            Assert.Equal(2, Object.FindObjectOfType<RewardsGUIView>().crate.rewards.OfType<CharacterPartReward>().Count());
            Assert.Equal(3, (int)ServerProfile()["Keys@Value"]);
            Assert.Equal(3, DB.GetItem<CurrencyInfo>("Keys").value);

            var part = Popup<RewardGUIView>().part;
            // The part of the same type that was worn before the swap.
            var worn = App.instance.profile.character.PartByType(part.info.type);
            Tap(Popup<RewardGUIView>(), "Choose");

            // Choose equips the part: it leaves the inventory, and the previously worn part goes
            // into it.
            RunUntil(() => App.instance.profile.character.PartByType(part.info.type).id == part.id);
            Assert.DoesNotContain(part, App.instance.profile.inventory.parts);
            Assert.Contains(worn, App.instance.profile.inventory.parts);
        }

        [Fact]
        public void MasteryPointRewardHasNoChoose()
        {
            RunUntil(() => GUIFrames.instance.IsShowed(DB.GetItem<GUIFrameInfo>("MainMenu", true)) && !GUIPopups.instance.GetCurrentPopups().Any());
            GUIGame.instance.ShowRewardsScreen(new List<Reward> { new MasteryPointReward() });
            RunUntil(() => Popup<RewardGUIView>() != null && Popup<RewardGUIView>().showed);
            // A mastery point reward hides Choose.
            Assert.False(Popup<RewardGUIView>().transform.Find("Choose").gameObject.activeSelf);
        }

        [Fact]
        public void TheRewardsCloseCallbackRunsOnce()
        {
            RunUntil(() => GUIFrames.instance.IsShowed(DB.GetItem<GUIFrameInfo>("MainMenu", true)) && !GUIPopups.instance.GetCurrentPopups().Any());
            int closed = 0;
            // The callback returns to the menu itself; the count checks that it runs exactly once
            // after Take.
            GUIGame.instance.ShowRewardsScreen(new List<Reward> { new MasteryPointReward() }, () => { closed++; GUIGame.instance.ShowMainMenu(); });
            RunUntil(() => Popup<RewardGUIView>() != null && Popup<RewardGUIView>().showed);
            Tap(Popup<RewardGUIView>(), "Take");

            RunUntil(() => GUIFrames.instance.IsShowed(DB.GetItem<GUIFrameInfo>("MainMenu", true)));
            Assert.Equal(1, closed);
        }

        [Fact]
        public void ABoughtCrateRunsItsOwnOpenCallback()
        {
            RunUntil(() => GUIFrames.instance.IsShowed(DB.GetItem<GUIFrameInfo>("MainMenu", true)));
            bool stale = false;
            // An earlier crate frame with its own open callback, which must not run for a crate
            // bought afterwards.
            GUIGame.instance.ShowCrateFrame(() => stale = true);
            RunUntil(() => GUIFrames.instance.IsShowed(DB.GetItem<GUIFrameInfo>("MainMenuCrate", true)));
            GUIGame.instance.ShowShopPopup();
            RunUntil(() => Popup<ShopDataSource>() != null && Popup<ShopDataSource>().GetComponentsInChildren<CrateShopGUIView>().Length == 3);
            Popup<ShopDataSource>().GetComponentsInChildren<CrateShopGUIView>().First(c => c.info.name == "RareCrate").GetComponent<Button>().onClick.Invoke();
            RunUntil(() => Popup<CrateShopGUIView>() != null && Popup<CrateShopGUIView>().showed);
            Tap(Popup<CrateShopGUIView>(), "Buy");
            RunUntil(() => App.instance.profile.unclaimedCrate != null && GUIFrames.instance.IsShowed(DB.GetItem<GUIFrameInfo>("MainMenuCrate", true)));
            Tap(GUIFrames.instance.GetCurrentFrame(), "Open");
            // Two takes, one for each RareCrate part.
            for (int i = 0; i < 2; i++)
            {
                RunUntil(() => Popup<RewardGUIView>() != null && Popup<RewardGUIView>().showed);
                Tap(Popup<RewardGUIView>(), "Take");
            }

            // Ends when either the old callback fired or the bought crate's path brought the Store
            // popup back; stale must still be false.
            RunUntil(() => stale || Popup<ShopDataSource>() != null);
            Assert.False(stale);
        }

        [Fact]
        public void ActionCrateShowsTheDrawnActionAndContinueReturnsToTheMenu()
        {
            // Amounts per action name before the draw; GetValueOrDefault below reads a missing
            // name as 0.
            var before = App.instance.profile.actions.ToDictionary(a => a.info.name, a => a.amount);
            Tap(Store(), "ActionCrate");

            RunUntil(() => Object.FindObjectsOfType<ActionCrateGUIItemView>().Any(v => v.showed));
            var drawn = Object.FindObjectOfType<ActionCrateGUIItemView>();
            // The drawn action gains exactly one, in the view and in the profile, and the server
            // is left with 2 keys.
            Assert.Equal(before.GetValueOrDefault(drawn.info.name) + 1, drawn.amount);
            Assert.Equal(drawn.amount, App.instance.profile.actions.Single(a => a.info == drawn.info).amount);
            Assert.Equal(2, (int)ServerProfile()["Keys@Value"]);

            Tap(drawn, "Continue");
            RunUntil(() => !drawn.showed && GUIFrames.instance.IsShowed(DB.GetItem<GUIFrameInfo>("MainMenu", true)));
        }
    }

    // a player who owns no action cards yet: whatever the action crate draws is new
    public class NewActionCrateTests : GameSession
    {
        /// <summary>
        /// Seeds the server player with an empty action list.
        /// </summary>
        public NewActionCrateTests() : base(seed => seed["player"]["actions"] = new System.Text.Json.Nodes.JsonArray())
        {
        }

        [Fact]
        public void ANewActionFromTheActionCrateIsListedOnTheActionsPage()
        {
            // Waits for the menu to finish loading and for the ranking base, then opens the
            // Actions tab before buying.
            RunUntil(() => Object.FindObjectOfType<MainMenuGUIView>() != null && Object.FindObjectOfType<MainMenuGUIView>().loaded && RankingController.instance.rankBase != null);
            Object.FindObjectOfType<MainMenuGUIView>().GetComponentsInChildren<MainMenuTabGUIView>().First(t => t.tab.frame.name == "Actions").GetComponent<Button>().onClick.Invoke();
            Tap(CrateTests.Store(), "ActionCrate");
            RunUntil(() => Object.FindObjectsOfType<ActionCrateGUIItemView>().Any(v => v.showed));
            var drawn = Object.FindObjectOfType<ActionCrateGUIItemView>();
            Tap(drawn, "Continue");

            // The newly drawn action must show up as an item inside the actions page.
            RunUntil(() => Object.FindObjectsOfType<ProfileActionGUIPopupItemView>().Any(v => v.info == drawn.info && v.GetComponentInParent<ProfileActionsGUIView>() != null));
        }
    }

    // a player with fewer keys than the crate costs
    public class ShortKeysCrateTests : GameSession
    {
        /// <summary>
        /// Seeds the server player with a single key.
        /// </summary>
        public ShortKeysCrateTests() : base(seed => seed["player"]["cur"]["Keys@Value"] = 1)
        {
        }

        [Fact]
        public void CrateBoughtWithTooFewKeysShowsInsufficientKeysAndSpendsNothing()
        {
            CrateTests.BuyInStore("RareCrate");

            // The error overlay names the shortage. Keys stay at 1, and the three seeded parts
            // stay three on both server and client.
            RunUntil(() => Object.FindObjectsOfType<ErrorGUIView>().Any(v => v.errorText == "Insufficient keys"));
            Assert.Equal(1, (int)ServerProfile()["Keys@Value"]);
            Assert.Equal(3, ServerProfile()["inventory"]["items"].AsArray().Count);
            Assert.Equal(3, App.instance.profile.inventory.parts.Length);
        }
    }
}
