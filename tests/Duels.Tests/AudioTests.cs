/*
 * Plays the menu music, a lost loot fight and the settings' music switch through the game's own UI
 * in one session, checking audio sources found by clip name.
 */
using System.Linq;
using UnityEngine;
using Vellatix;
using Vellatix.Duels;
using Xunit;
using Object = UnityEngine.Object;

namespace Duels.Tests
{
    public class AudioTests : GameSession
    {
        /// <summary>
        /// The first scene source whose clip has that name; First throws when there is none, which
        /// fails the test at that step.
        /// </summary>
        static AudioSource Source(string clip) { return Object.FindObjectsOfType<AudioSource>().First(s => s.clip != null && s.clip.name == clip); }

        // the menu scene's music plays from boot; a lost fight brings up the lose overlay and battleEnd; the settings' music switch mutes them
        [Fact]
        public void MenuMusicPlaysALostFightBringsUpTheLoseOverlayAndTheMusicSwitchMutesIt()
        {
            RunUntil(() => GUIFrames.instance.IsShowed(DB.GetItem<GUIFrameInfo>("MainMenu", true)));
            var basement = Source("basement");
            Assert.True(basement.isPlaying && basement.volume > 0f);
            Assert.Same(MusicController.instance.gameObject, basement.gameObject);

            new GameObject("Fight").AddComponent<GUIButtonLootFight>().StartLootFight();
            RunUntil(() => Object.FindObjectsOfType<VersusGUIView>().Any(v => v.showed && v.item != null));
            Tap(Object.FindObjectOfType<VersusGUIView>(), "Fight");
            RunUntil(() => BattleController.instance != null && BattleController.instance.battleEnded);
            Assert.False(BattleController.instance.battle.isWin, "the server stand-in's first loot fight is a loss");
            Assert.True(Source("battleEnd").isPlaying);
            var lose = Source("lose");
            // Waits for the lose clip not just to start but to reach nearly full volume.
            RunUntil(() => lose.isPlaying && lose.volume > 0.99f);

            var lootLose = DB.GetItem<GUIPopupInfo>("LootLose", true);
            RunUntil(() => GUIPopups.instance.IsShowed(lootLose));
            Tap(GUIPopups.instance.GetComponent(lootLose), "Continue");
            RunUntil(() => GUIFrames.instance.IsShowed(DB.GetItem<GUIFrameInfo>("MainMenu", true)));
            Tap(GUIFrames.instance.GetCurrentFrame(), "SettingsButton");
            RunUntil(() => Popup<SettingsGUIView>() != null && Popup<SettingsGUIView>().showed);
            Tap(Popup<SettingsGUIView>(), "Music");
            // With music off, the lose clip must stop and the menu music's volume must drop to
            // zero.
            RunUntil(() => !lose.isPlaying && basement.volume == 0f);
            // Switches music back on so the test does not end with it muted.
            Tap(Popup<SettingsGUIView>(), "Music");
        }
    }
}
