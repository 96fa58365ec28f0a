/*
 * Each test boots the game against a local server, as every GameSession does, and then waits until
 * the main menu frame is showing with no popups open. Tests either drive the game through GUIGame,
 * GUIFrames and GUIPopups, or build single components on bare GameObjects. Private serialized
 * fields on those components are filled by reflection through Set, the way the inspector would
 * fill them. Time moves only when PlayerLoop.RunFrame is called, directly or inside RunUntil, so
 * an assertion made right after a call sees only what that call did synchronously.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Vellatix;
using Vellatix.Duels;
using Xunit;

namespace Duels.Tests
{
    // the game's GUI modules with its own frames and popups, as GUIGame shows them
    public class GuiTests : GameSession
    {
        /// <summary>
        /// the main menu frame's info, looked up once and used as the base frame that other frames
        /// and popups are compared against
        /// </summary>
        readonly GUIFrameInfo _mainMenu;

        public GuiTests()
        {
            _mainMenu = DB.GetItem<GUIFrameInfo>("MainMenu", true);
            // tests start from an empty popup list, so the popup counts and orders they assert are
            // made up only of popups they opened themselves
            RunUntil(() => GUIFrames.instance.IsShowed(_mainMenu) && !GUIPopups.instance.GetCurrentPopups().Any());
        }

        [Fact]
        public void FramesShowOneFrameAndGoBackThroughTheStack()
        {
            var create = DB.GetItem<GUIFrameInfo>("ClanCreate", true);

            GUIGame.instance.ShowClanCreateScreen();
            RunUntil(() => GUIFrames.instance.IsShowed(create));
            Assert.True(GUIFrames.instance.IsHided(_mainMenu));
            Assert.True(GUIFrames.instance.ContainsInStack(_mainMenu));

            // closing the current frame is what takes the stack back to the main menu, and the
            // closed frame must also leave the stack
            GUIFrames.instance.GetCurrentFrame().Close();
            RunUntil(() => GUIFrames.instance.IsShowed(_mainMenu));
            Assert.True(GUIFrames.instance.IsHided(create));
            Assert.False(GUIFrames.instance.ContainsInStack(create));
        }

        [Fact]
        public void PopupsStackAndHide()
        {
            var warning = DB.GetItem<GUIPopupInfo>("Warning", true);
            var loading = DB.GetItem<GUIPopupInfo>("LoadingOverlay", true);

            GUIGame.instance.ShowWarning("first");
            GUIGame.instance.ShowLoadingOverlay();
            RunUntil(() => GUIPopups.instance.IsShowed(warning) && GUIPopups.instance.IsShowed(loading));
            // the popups are ordered by sibling index, so the assertion checks draw order: the
            // popup shown later sits after the earlier one
            Assert.Equal(new[] { warning, loading }, GUIPopups.instance.GetCurrentPopups().OrderBy(p => p.transform.GetSiblingIndex()).Select(p => p.info));

            GUIGame.instance.HideLoadingOverlay();
            RunUntil(() => GUIPopups.instance.IsHided(loading));
            Assert.Equal(new[] { warning }, GUIPopups.instance.GetCurrentPopups().Select(p => p.info));

            // HideAll also takes the warning, the last popup left
            GUIPopups.instance.HideAll();
            RunUntil(() => !GUIPopups.instance.GetCurrentPopups().Any());
        }

        [Fact]
        public void ShowArgsReachTheFormViews()
        {
            bool ok = false;
            GUIGame.instance.ShowWarning("Inventory is full", () => ok = true);
            // the test waits for showed and not just for the popup to exist, because the text and
            // the button are read from the finished view
            RunUntil(() => Popup<WarningGUIView>() != null && Popup<WarningGUIView>().showed);
            var view = Popup<WarningGUIView>();
            Assert.Equal("Inventory is full", view.transform.Find("Text").GetComponent<Text>().text);

            Tap(view, "Ok");
            // no frame runs between the tap and this check, so the callback passed to ShowWarning
            // has to run inside onClick itself
            Assert.True(ok);
        }

        [Fact]
        public void TheSettingsMusicSwitchTurnsTheMusicOffAndIsKept()
        {
            Tap(GUIFrames.instance.GetCurrentFrame(), "SettingsButton");
            RunUntil(() => Popup<SettingsGUIView>() != null && Popup<SettingsGUIView>().showed);
            var settings = Popup<SettingsGUIView>();
            Assert.True(settings.transform.Find("Music/On").gameObject.activeSelf);

            Tap(settings, "Music");
            // each GetInt default is the opposite of the value expected, so a key that was never
            // written makes the check fail: the default is 1 here, where 0 is expected, and 0
            // below, where 1 is expected
            Assert.False(MusicController.allowed);
            Assert.Equal(0, PlayerPrefs.GetInt("com.fennerel.music_controller_allowed", 1));
            Assert.True(settings.transform.Find("Music/Off").gameObject.activeSelf);

            Tap(settings, "Music");
            Assert.Equal(1, PlayerPrefs.GetInt("com.fennerel.music_controller_allowed", 0));
        }

        [Fact]
        public void StatRowsShowTheirStats()
        {
            var rows = new GameObject("stats").AddComponent<CharacterStatsGUIView>();
            // a component added at runtime has no prefab reference for its rows, so the
            // ChangedStat list item prefab is set by hand as the row source
            typeof(CharacterStatsGUIView).GetField("source", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(rows, Resources.Load<GameObject>("DB/GUI/ListItems/ChangedStat@Prefab").GetComponent<CharacterStatGUIView>());
            rows.SetStats(App.instance.profile.character.stats);
            // the sequences are compared in order, so SetStats must make one row per stat, in the
            // same order as the stats
            Assert.Equal(App.instance.profile.character.stats, rows.GetComponentsInChildren<CharacterStatGUIView>().Select(v => v.item));
        }

        [Fact]
        public void EscapeClosesTheTopPopup()
        {
            var shop = DB.GetItem<GUIPopupInfo>("ShopPopup", true);
            GUIGame.instance.ShowShopPopup();
            Tap(GUIFrames.instance.GetCurrentFrame(), "SettingsButton");
            RunUntil(() => Popup<SettingsGUIView>() != null && Popup<SettingsGUIView>().showed && GUIPopups.instance.IsShowed(shop));

            Input.PressKey(KeyCode.Escape);

            RunUntil(() => Popup<SettingsGUIView>() == null);
            Assert.True(GUIPopups.instance.IsShowed(shop));
        }

        // a serialized field, as the inspector sets it
        static void Set(object target, string field, object value)
        {
            // GetField with NonPublic does not return private fields that a base class declares,
            // so the loop climbs the base types until one of them declares the field; a name that
            // no type in the chain declares ends with type null and an exception
            var type = target.GetType();
            while (type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance) == null) type = type.BaseType;
            type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        static RectTransform Rect(string name, Transform parent, float width, float height)
        {
            var rect = new GameObject(name).AddComponent<RectTransform>();
            // passing false as the second argument places the rect by its local values and does
            // not keep its world position; with a null parent the rect stays at the root
            rect.SetParent(parent, false);
            rect.sizeDelta = new Vector2(width, height);
            return rect;
        }

        [Fact]
        public void LayoutsPutTheirChildrenInPlace()
        {
            var tiles = Rect("Tiles", null, 200, 100).gameObject.AddComponent<TilesLayoutGroup>();
            var tile = Rect("Tile", tiles.transform, 20, 20);
            tiles.childAlignment = TextAnchor.UpperLeft;
            tiles.SetLayoutVertical();
            float top = tile.anchoredPosition.y;
            tiles.childAlignment = TextAnchor.UpperRight;
            tiles.SetLayoutVertical();
            // only the horizontal part of the alignment changes, so the tile's vertical position
            // must stay the same
            Assert.Equal(top, tile.anchoredPosition.y);

            var slots = Rect("Slots", null, 200, 100).gameObject.AddComponent<SlotsLayoutGroup>();
            var slot = Rect("Slot", slots.transform, 50, 50);
            // the slot list begins with a null entry; the item is an extra child of the group, and
            // after layout it has to sit under the one real slot
            Set(slots, "_slots", new List<RectTransform> { null, slot });
            var item = Rect("Item", slots.transform, 10, 10);
            slots.SetLayoutVertical();
            Assert.Equal(slot, item.parent);

            var points = Rect("Points", null, 200, 100).gameObject.AddComponent<Vellatix.UI.UxPointsLayoutGroup>();
            var content = Rect("Content", points.transform, 10, 10);
            points.CreateChildPoints(new[] { new Vector2(10, 0), new Vector2(-10, 0) });
            points.RemoveAllChildPoints();
            // one frame is run before the checks so that any deferred destruction has finished;
            // content != null uses Unity's null check, so it is false for a destroyed object and
            // the existing child must survive RemoveAllChildPoints
            PlayerLoop.RunFrame(1f / 60f);
            Assert.True(content != null);
            Assert.Equal(0, points.transform.Find("PointsParent").childCount);
        }

        [Fact]
        public void ListSlotsPlaceTheirItemsAndFollowTheSelection()
        {
            var go = new GameObject("List");
            // the object stays inactive while its components are added and their fields are set,
            // so their Awake and OnEnable run only once the slots and source items are in place
            go.SetActive(false);
            var slots = new[] { new GameObject("Slot1").transform, new GameObject("Slot2").transform };
            // the second slot is moved away from the origin so that the two slots have different
            // positions and the position check has something to tell apart
            slots[1].position = new Vector3(100, 50, 0);
            var list = go.AddComponent<GUIListSlots>();
            list.sourceListItems = new[] { DB.GetItem<GUIListItemInfo>("EmptySlot", true) };
            Set(list, "_slots", slots);
            var selection = go.AddComponent<GUIViewListSelectedItem>();
            go.SetActive(true);
            PlayerLoop.RunFrame(1f / 60f);

            list.SetItems(new object[] { 1, 2 });
            Assert.Equal(slots.Select(s => s.position), list.currentListItems.Select(i => i.transform.position));

            list.selectedItem = 2;
            Assert.Equal(2, list.selectedItem);
            // the expected numbers fit a position counted from 1: value 2 is the second item of
            // {1, 2}, and below it is the third of {0, 1, 2}, which gives 3, so the selection
            // follows the value and not the old position
            Assert.Equal(2, selection.selectedItemIndex);

            list.SetItems(new object[] { 0, 1, 2 });
            Assert.Equal(3, selection.selectedItemIndex);
            Assert.Equal(1, selection.prevElement);
        }

        [Fact]
        public void EffectsPlayAndLoop()
        {
            var go = new GameObject("Effect");
            var effect = go.AddComponent<GUIEffectScaling>();
            var player = go.AddComponent<GUIEffectPlayer>();
            player.playMode = GUIEffectPlayer.PlayMode.Loop;
            player.PlayEffect();
            PlayerLoop.RunFrame(1f / 60f);
            // a second PlayEffect one frame later, while the effect is already playing, must not
            // stop the loop
            player.PlayEffect();
            for (int i = 0; i < 21; i++) PlayerLoop.RunFrame(1f / 60f);
            Assert.True(effect.progress < 1f, "the loop plays again");

            var animated = new GameObject("Animated");
            animated.AddComponent<Animation>();
            var clip = new AnimationClip { name = "Open" };
            Set(animated.AddComponent<GUIEffectAnimation>(), "_customClip", clip);
            Assert.True(animated.GetComponent<GUIEffectAnimation>().CheckInitialization());

            var hidden = new GameObject("Hidden");
            AnimationFixer.instance.ScheduleToEnable(hidden);
            Assert.False(hidden.activeSelf);
            // ScheduleToEnable deactivates the object at once and has to turn it back on within
            // one second of frames
            RunUntil(() => hidden.activeSelf, 1);
        }

        [Fact]
        public void DragsFollowTheMouseAndScrollsSnapToTheLastAskedPage()
        {
            var canvas = new GameObject("Canvas").AddComponent<Canvas>();
            var pickable = Rect("Pickable", canvas.transform, 20, 20).gameObject.AddComponent<GUIDragNDropPickable>();
            Input.mousePosition = new Vector3(300, 200, 0);
            // the test adds no CanvasGroup itself, so the one checked below has to come from
            // PickAction
            pickable.PickAction(null);
            Assert.False(pickable.GetComponent<CanvasGroup>().blocksRaycasts);
            Input.mousePosition = new Vector3(320, 200, 0);
            PlayerLoop.RunFrame(0.05f);
            // the mouse moved 20 to the right after the pick, and the pickable, which started at
            // the canvas origin, moves by the same amount
            Assert.Equal(new Vector3(20, 0, 0), pickable.transform.position);
            pickable.DropAction();

            var go = new GameObject("Pages");
            go.SetActive(false);
            var pages = Rect("Content", go.transform, 300, 100);
            // three pages of 100 each fill the 300-wide content, so page n sits at the normalized
            // position n/2
            for (int i = 0; i < 3; i++) Rect("Page", pages, 100, 100);
            var scroll = go.AddComponent<ScrollrectAutoCloser>();
            scroll.content = pages;
            var ended = go.AddComponent<Ended>();
            var message = new MessageDelegate();
            // the message calls OnEnded by name on the Ended component whenever a scroll ends
            Set(message, "_target", ended);
            Set(message, "_methodName", "OnEnded");
            Set(scroll, "_dragEndedMessages", new[] { message });
            go.SetActive(true);
            PlayerLoop.RunFrame(1f / 60f);

            scroll.ScrollTo(2);
            PlayerLoop.RunFrame(1f / 60f);
            // asking for page 1 one frame after page 2 must cancel the first scroll: only one
            // ended message arrives, and the position settles on page 1, 1/2 = 0.5
            scroll.ScrollTo(1);
            for (int i = 0; i < 30; i++) PlayerLoop.RunFrame(1f / 60f);
            Assert.Equal(1, ended.count);
            Assert.Equal(0.5f, scroll.horizontalNormalizedPosition);
        }

        [Fact]
        public void TheCharacterReceiverFollowsTheBoundCharacter()
        {
            var source = new GameObject("Source").AddComponent<BindingTests.Source>();
            source.character = App.instance.profile.character;
            var view = BindingTests.Bind<Vellatix.uGUI.Bindings.DataReceiverCharacter>(source, "_sourceProperty", "character").GetComponentInChildren<CharacterView>();
            // Same checks reference identity, so the view has to hold the bound character object
            // itself
            Assert.Same(source.character, view.character);

            source.character = new Character(Vellatix.Json.Hash.FromString("{\"name\":\"Rival\",\"stats\":[],\"parts\":[],\"actions\":[]}"));
            // after the source's value is replaced, UpdateReceivers has to pass the new character
            // on to the view
            source.UpdateReceivers();
            Assert.Same(source.character, view.character);
        }

        /// <summary>
        /// counts the ended messages that the scroll sends to it
        /// </summary>
        class Ended : MonoBehaviour
        {
            public int count;
            void OnEnded() { count++; }
        }
    }
}
