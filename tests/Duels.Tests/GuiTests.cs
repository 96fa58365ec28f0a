using System.Linq;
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
        readonly GUIFrameInfo _mainMenu;

        public GuiTests()
        {
            _mainMenu = DB.GetItem<GUIFrameInfo>("MainMenu", true);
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
            Assert.Equal(new[] { warning, loading }, GUIPopups.instance.GetCurrentPopups().OrderBy(p => p.transform.GetSiblingIndex()).Select(p => p.info));

            GUIGame.instance.HideLoadingOverlay();
            RunUntil(() => GUIPopups.instance.IsHided(loading));
            Assert.Equal(new[] { warning }, GUIPopups.instance.GetCurrentPopups().Select(p => p.info));

            GUIPopups.instance.HideAll();
            RunUntil(() => !GUIPopups.instance.GetCurrentPopups().Any());
        }

        [Fact]
        public void ShowArgsReachTheFormViews()
        {
            bool ok = false;
            GUIGame.instance.ShowWarning("Inventory is full", () => ok = true);
            RunUntil(() => Popup<WarningGUIView>() != null && Popup<WarningGUIView>().showed);
            var view = Popup<WarningGUIView>();
            Assert.Equal("Inventory is full", view.transform.Find("Text").GetComponent<Text>().text);

            Tap(view, "Ok");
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
            typeof(CharacterStatsGUIView).GetField("source", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(rows, Resources.Load<GameObject>("DB/GUI/ListItems/ChangedStat@Prefab").GetComponent<CharacterStatGUIView>());
            rows.SetParts(App.instance.profile.character.stats);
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
    }
}
