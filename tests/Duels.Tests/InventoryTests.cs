/*
 * Each test waits until the main menu is the current frame, has loaded, and shows its masteries
 * page; by then the menu's page views exist as children. Tests act as a user would, by invoking
 * button onClick handlers or EventTrigger pointer calls. They then poll ServerProfile through
 * RunUntil until the request reaches the server, and after that they check the client's own
 * profile. The helpers find each page by its component type and each part's item by its id.
 * EmptySlotTests changes the seed before the session starts, so its player begins without the
 * first part.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vellatix;
using Vellatix.Duels;
using Xunit;

namespace Duels.Tests
{
    // the player's own pages of the main menu (inventory, actions, masteries) and their popups, tapped as a user would
    public class InventoryTests : GameSession
    {
        readonly MainMenuGUIView _menu;

        public InventoryTests()
        {
            // at first the current frame may be missing or may be another frame, so the menu is
            // looked up only once it is the current one
            RunUntil(() => GUIFrames.instance.GetCurrentFrame() != null && GUIFrames.instance.GetCurrentFrame().GetComponent<MainMenuGUIView>() != null);
            _menu = GUIFrames.instance.GetCurrentFrame().GetComponent<MainMenuGUIView>();
            // Page finds only active children, so the menu counts as ready once a page can be
            // found and is showing
            RunUntil(() => _menu.loaded && Page<MasteriesGUIView>() != null && Page<MasteriesGUIView>().showed);
        }

        T Page<T>() where T : Component
        {
            // GetComponentInChildren without includeInactive skips inactive objects, so a page
            // that is not active right now gives null
            return _menu.GetComponentInChildren<T>();
        }

        static void TapItem<T>(Component list, string id) where T : GUIItemView
        {
            // only items whose item is a CharacterPart with that id can match; First throws when
            // no item matches
            list.GetComponentsInChildren<T>().First(v => v.item is CharacterPart p && p.id == id).GetComponent<Button>().onClick.Invoke();
        }

        void Tab(string frame)
        {
            _menu.GetComponentsInChildren<MainMenuTabGUIView>().First(t => t.tab.frame.name == frame).GetComponent<Button>().onClick.Invoke();
            // the switch counts as done only once the menu reports the new tab as selected
            RunUntil(() => _menu.selectedTab.frame.name == frame);
        }

        CharacterPartCompareGUIView CompareFromInventory(string partId)
        {
            // in disassemble mode a tap on a part takes it for disassembly, the way
            // DisassemblingPartsGrantsAMasteryPoint uses it, instead of opening the compare popup
            if (Page<InventoryGUIView>().disassemble) Tap(Page<InventoryGUIView>(), "Disassemble"); // the page's mode outlives it (a static)
            TapItem<CharacterPartInventoryGUIView>(Page<InventoryGUIView>().transform.Find("Parts"), partId);
            RunUntil(() => Popup<CharacterPartCompareGUIView>() != null && Popup<CharacterPartCompareGUIView>().showed);
            return Popup<CharacterPartCompareGUIView>();
        }

        void EquipFromInventory(string partId)
        {
            Tap(CompareFromInventory(partId), "Equip");
        }

        [Fact]
        public void EquippingAnInventoryPartSwapsItOntoTheCharacter()
        {
            EquipFromInventory("p009");

            // the client sends the equip request without waiting for it, so the test first waits
            // until the server shows p009 on the character; the helmet it replaced, p001, must
            // then be back in the inventory on both sides
            RunUntil(() => ServerProfile()["character"]["parts"].AsArray().Any(p => (string)p["__id"] == "p009"));
            var helmet = DB.GetItem<CharacterPartTypeInfo>("Helmet");
            Assert.Equal("p009", App.instance.profile.character.PartByType(helmet).id);
            Assert.Contains(App.instance.profile.inventory.parts, p => p.id == "p001");
            Assert.Contains(ServerProfile()["inventory"]["items"].AsArray(), p => (string)p["__id"] == "p001");
        }

        [Fact]
        public void APartsNameOnTheInventoryComesFromTheLanguageFile()
        {
            var part = Page<InventoryGUIView>().transform.Find("Parts").GetComponentsInChildren<CharacterPartGUIView>().First(v => v.part.id == "p009");
            var text = part.transform.Find("Text").GetComponent<Text>();
            Assert.Contains("Mage Hood (Helmet)", text.text);

            // the locale table is shared beyond this test, so the changed entry is reverted in
            // finally, even when the assertion fails
            DBText.GetLocales()["MageHood@Title"] = "Wizard Hood";
            try
            {
                part.Refresh();
                Assert.Contains("Wizard Hood (Helmet)", text.text);
            }
            finally { DBText.ReloadText(); }
        }

        [Fact]
        public void RenamingFromTheMainMenuRenamesTheCharacter()
        {
            Tap(_menu, "Player/Rename");
            var edit = _menu.transform.Find("Player/Edit").GetComponent<InputField>();
            edit.text = "Champion";
            Tap(_menu, "Player/Edit/Save");

            // the test waits for both the server's name and the menu's label, which shows that the
            // reply reached the view
            RunUntil(() => (string)ServerProfile()["name"] == "Champion" && _menu.transform.Find("Player/Name").GetComponent<Text>().text == "Champion");
        }

        [Fact]
        public void DisassemblingPartsGrantsAMasteryPoint()
        {
            var inventory = Page<InventoryGUIView>();
            Tap(inventory, "Disassemble");
            TapItem<CharacterPartInventoryGUIView>(inventory.transform.Find("Parts"), "p009");
            TapItem<CharacterPartInventoryGUIView>(inventory.transform.Find("Parts"), "p010");

            // the currency must reach 3 both on the server and in the client's DB; disassembling
            // two of the three inventory parts leaves one
            RunUntil(() => (int)ServerProfile()["MasteryCurrency@Value"] == 3 && DB.GetItem<CurrencyInfo>("MasteryCurrency").value == 3);
            Assert.Equal(1, App.instance.profile.inventory.parts.Length);
        }

        [Fact]
        public void BreedingAPartWithAResistanceKeepsTheResistance()
        {
            var inventory = Page<InventoryGUIView>();
            // from the page's starting mode, two switches reach the mode in which tapping parts
            // breeds them
            inventory.SwitchModes();
            inventory.SwitchModes();
            TapItem<CharacterPartInventoryGUIView>(inventory.transform.Find("Parts"), "p009");
            TapItem<CharacterPartInventoryGUIView>(inventory.transform.Find("Parts"), "p009");

            // Single also requires that exactly one MageHood is left among the page's parts, and
            // the bred part must have a new id
            var bred = inventory.parts.OfType<CharacterPart>().Single(p => p.info.name == "MageHood");
            Assert.NotEqual("p009", bred.id);
            Assert.Equal(5, bred.resistances.Single().value);
        }

        [Fact]
        public void TheInverseSortDirectionSortsTheOtherWay()
        {
            var inventory = Page<InventoryGUIView>();
            inventory.Sort(InventoryGUIView.SortBy.Stat, InventoryGUIView.SortDirection.Inverse);
            // the inverse direction must give exactly the reverse of the direct order
            Assert.Equal(new[] { "p011", "p009", "p010" }, inventory.parts.OfType<CharacterPart>().Select(p => p.id));
            inventory.Sort(InventoryGUIView.SortBy.Stat, InventoryGUIView.SortDirection.Direct);
            Assert.Equal(new[] { "p010", "p009", "p011" }, inventory.parts.OfType<CharacterPart>().Select(p => p.id));
        }

        [Fact]
        public void TheComparePopupFromTheInventoryOffersEquipButNoExchange()
        {
            var popup = CompareFromInventory("p009").transform;
            // the test waits until Exchange is hidden, and then Equip has to be showing
            RunUntil(() => !popup.Find("Exchange").gameObject.activeSelf);
            Assert.True(popup.Find("Equip").gameObject.activeSelf);
        }

        [Fact]
        public void DraggingTheLastActionToTheTopOfTheBattleOrderSavesIt()
        {
            var list = Page<ProfileActionsGUIView>().transform.Find("Order/List").GetComponent<GUIList>();
            var triggers = list.currentListItems.OrderBy(i => i.index).Select(i => i.GetComponent<EventTrigger>()).ToArray();
            var drag = new PointerEventData(EventSystem.current);
            // a single touch is set up so that the pointer handlers see a touch in progress during
            // the drag; it is cleared again after the wait
            Input.touches = new[] { new Touch() };
            triggers.Last().OnPointerDown(drag);
            triggers.First().OnPointerEnter(drag);
            // down on the last item, enter on the first, then up on the last drags the last action
            // to the top; the order is saved only when Rearrange is tapped
            triggers.Last().OnPointerUp(drag);
            Tap(Page<ProfileActionsGUIView>(), "Order/Rearrange");

            RunUntil(() => (string)ServerProfile()["character"]["actions"][0]["partInfo"] == "Offhand");
            Input.touches = new Touch[0];
            Assert.Equal("Offhand", App.instance.profile.character.actions.OrderBy(a => a.index).First().partType.name);
        }

        [Fact]
        public void LevellingUpAnActionShowsTheLevelUpPopup()
        {
            var slash = Page<ProfileActionsGUIView>().transform.Find("InHand").GetComponentsInChildren<ProfileActionGUIListItemView>().First(v => v.info.name == "Slash");
            // tapping the item opens its context buttons, and LevelUp is one of them
            slash.GetComponent<Button>().onClick.Invoke();
            Tap(slash, "Context/LevelUp");

            RunUntil(() => Popup<ProfileActionLevelUpGUIItemView>() != null);
            Assert.Equal(2, App.instance.profile.actions.First(a => a.info.name == "Slash").lvl);
            Assert.Equal(2, (int)ServerProfile()["actions"].AsArray().First(a => (string)a["info"] == "Slash")["lvl"]);
        }

        [Fact]
        public void TheBattleOrderFollowsANewCharacter()
        {
            var order = _menu.GetComponentsInChildren<CharacterActionsGUIView>().First(v => v.showActions);
            Assert.Equal("Helmet", order.sortedActions[0].partType.name);
            var profile = ServerProfile();
            // swapping the indices of actions 0 and 7 in a copy of the server's profile moves the
            // Offhand action to the front; the changed profile is only handed to the client, not
            // sent to the server
            profile["character"]["actions"][0]["index"] = 7;
            profile["character"]["actions"][7]["index"] = 0;
            App.instance.profile = new Profile(Vellatix.Json.Hash.FromString(profile.ToJsonString()));
            // the order view reads the character only through its data source, so the source is
            // refreshed by force to pick up the new profile
            order.GetComponentInParent<PlayerCharacterDataSource>().ForceRefresh(null);

            Assert.Equal("Offhand", order.sortedActions[0].partType.name);
        }

        [Fact]
        public void ReplacingAnActionInHandSendsItToTheServer()
        {
            var actions = Page<ProfileActionsGUIView>();
            var fireball = actions.transform.Find("Fire").GetComponentInChildren<ProfileActionGUIListItemView>();
            fireball.GetComponent<Button>().onClick.Invoke();
            Tap(fireball, "Context/Replace");
            actions.transform.Find("InHand").GetComponentsInChildren<ProfileActionGUIListItemView>().First(v => v.info.name == "Bash").GetComponent<Button>().onClick.Invoke();

            // Fireball takes over Bash's place, index 1, in the hand
            RunUntil(() => (int)ServerProfile()["actions"].AsArray().First(a => (string)a["info"] == "Fireball")["index"] == 1);
            Assert.Equal(new[] { "Slash", "Fireball", "Heal" }, actions.inUseParts.Select(a => a.info.name).ToArray());
        }

        [Fact]
        public void ChangedMasteriesAreSentWhenLeavingTheirPage()
        {
            Tab("Masteries");
            var fire = Page<MasteriesGUIView>().GetComponentsInChildren<MasteryTabGUIListItem>().First(v => v.info.name == "FireMastery");
            // the extra point stays on the client until the page is left; switching tabs is what
            // sends it
            Tap(fire, "Plus");
            Tab("Inventory");

            RunUntil(() => (int)ServerProfile()["masteries"].AsArray().First(m => (string)m["info"] == "FireMastery")["points"] == 1);
            // with the point spent, 1 mastery currency is left on the server
            Assert.Equal(1, (int)ServerProfile()["MasteryCurrency@Value"]);
        }
    }

    // a player whose helmet slot is empty
    public class EmptySlotTests : GameSession
    {
        /// <summary>
        /// the first part of the seed player, the helmet, is removed, so the helmet slot starts
        /// empty
        /// </summary>
        public EmptySlotTests() : base(seed => seed["player"]["parts"].AsArray().RemoveAt(0))
        {
        }

        [Fact]
        public void APartForAnEmptySlotAddsItsWholeStat()
        {
            RunUntil(() => GUIFrames.instance.IsShowed(DB.GetItem<GUIFrameInfo>("MainMenu", true)));
            GUIGame.instance.ShowPartsByType(DB.GetItem<CharacterPartTypeInfo>("Helmet"));
            RunUntil(() => Popup<CharacterPartTypeDetailGUIView>() != null && Popup<CharacterPartTypeDetailGUIView>().showed);
            var details = Popup<CharacterPartTypeDetailGUIView>();
            details.SelectPart(App.instance.profile.inventory.parts.First(p => p.id == "p009"));

            var intellect = DB.GetItem<CharacterStatInfo>("Intellect");
            // with nothing in the slot to take away, the changed value is the current intellect
            // plus p009's whole 7
            Assert.Equal(App.instance.profile.character.StatByInfo(intellect).value + 7, details.GetChangedStatValue(intellect));
        }
    }
}
