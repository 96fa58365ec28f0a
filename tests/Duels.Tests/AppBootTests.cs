/*
 * Boots the game through Program.CreateBoot, the host's own start path, against a test server on a
 * free local port, and checks where the start ends up. The cases are the main menu with the
 * profile shown, the error overlay when nothing answers, older saved local data, and the host's
 * command loop. Before each test the constructor resets the player loop, points the session at the
 * port, saves the device and hooks popup shows into a list; Dispose undoes the hook and resets
 * again. Frames are advanced through GameSession.RunUntil.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vellatix;
using Vellatix.Duels;
using Xunit;
using Object = UnityEngine.Object;

namespace Duels.Tests
{
    // the start as the host does it (its own boot object), against the server stand-in's port
    public class AppBootTests : IDisposable
    {
        /// <summary>
        /// A fresh free port for each test instance; only the main-menu test starts a server on it.
        /// </summary>
        readonly int _port = GameSession.FreePort();
        /// <summary>
        /// Every popup shown during the test, in show order, so a popup that has already closed can
        /// still be asserted on.
        /// </summary>
        readonly List<GUIPopupInfo> _shownPopups = new List<GUIPopupInfo>();

        public AppBootTests()
        {
            PlayerLoop.Reset();
            GameSession.PointAt(_port);
            GameSession.SaveDevice();
            // Dispose removes it with an equal method-group delegate (same list, same method), so
            // handlers do not pile up across tests.
            GUIPopups.afterShow += _shownPopups.Add;
        }

        public void Dispose()
        {
            GUIPopups.afterShow -= _shownPopups.Add;
            PlayerLoop.Reset();
        }

        [Fact]
        public void BootReachesTheMainMenuWithTheProfileBound()
        {
            var server = Vellatix.GameServerStub.Server.Start(_port);
            try
            {
                var boot = Program.CreateBoot();
                var mainMenu = DB.GetItem<GUIFrameInfo>("MainMenu", true);
                var loadingScreen = GameDefaults.instance.defaultLoadingScreen;
                // Waiting for both the main menu and the hidden loading screen means the whole
                // handoff has finished, not just that the menu frame opened.
                GameSession.RunUntil(() => GUIFrames.instance != null && GUIFrames.instance.IsShowed(mainMenu) && GUIPopups.instance.IsHided(loadingScreen));

                Assert.True(boot == null);
                Assert.IsType<UnityIAPStore>(AppModules.GetInstance<Store>());
                // The loading screen is hidden by now, so only the recorded list can prove it was
                // shown at some point.
                Assert.Contains(loadingScreen, _shownPopups);
                var frame = GUIFrames.instance.GetCurrentFrame();
                Assert.Same(mainMenu, frame.info);
                Assert.Equal("Hero", frame.transform.Find("Player/Name").GetComponent<Text>().text);
                Assert.Equal("Keys 5/10", frame.transform.Find("Keys/Value").GetComponent<Text>().text);
                Assert.Contains("Battle",
                    frame.transform.Find("Tabs").GetComponentsInChildren<MainMenuTabGUIView>().Select(t => t.GetComponentInChildren<Text>().text));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void FailedLoginShowsTheErrorOverlay()
        {
            // No server is started on the port in this test, so login has nothing to reach and
            // must end on the error overlay with no profile set.
            Program.CreateBoot();
            GameSession.RunUntil(() => Object.FindObjectsOfType<ErrorGUIView>().Any(v => v.showed));

            var overlay = Object.FindObjectOfType<ErrorGUIView>();
            Assert.Equal("Error", overlay.transform.Find("Title").GetComponent<Text>().text);
            Assert.False(string.IsNullOrEmpty(overlay.errorLog));
            Assert.Null(App.instance.profile);
        }

        [Fact]
        public void SavedLocalDataWithoutItemListsStillLoads()
        {
            // as an older version of the app wrote it
            PlayerPrefs.SetString("DuelsData", "{\"rankSeen\":3}");
            Program.CreateBoot();
            GameSession.RunUntil(() => ProfileLocalData.instance != null);
            // Removed before the assert, so a failing check leaves no saved data behind for later
            // tests.
            PlayerPrefs.DeleteAll();
            Assert.Equal(3, ProfileLocalData.instance.rankSeen);
        }

        [Fact]
        public void TheHostAnswersAWaitThatIsNoNumberAndGoesOn()
        {
            var start = new ProcessStartInfo("dotnet", "host.dll") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true };
            using (var host = Process.Start(start))
            {
                // Closing standard input after the commands lets ReadToEnd finish. The bad wait
                // must be answered with a line starting with '!', and the loop must still reach
                // quit and exit with 0.
                host.StandardInput.Write("wait soon\nquit\n");
                host.StandardInput.Close();
                var output = host.StandardOutput.ReadToEnd();
                host.WaitForExit();
                Assert.Equal(0, host.ExitCode);
                Assert.Contains("! The input string 'soon' was not in a correct format.", output);
            }
        }
    }
}
