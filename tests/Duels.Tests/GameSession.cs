using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Vellatix;
using Vellatix.Duels;
using Xunit;
using Object = UnityEngine.Object;

namespace Duels.Tests
{
    // the game's App modules logged in to the server stand-in, started in-process on a free loopback port
    public abstract class GameSession : IDisposable
    {
        protected readonly Vellatix.GameServerStub.Server server;
        /// <summary>
        /// Stays null without seedChange; Server.Start is then given null.
        /// </summary>
        readonly string _seed;

        // the device id under which the stand-in's seed keeps its player
        const string SeedDevice = "00000000-0000-0000-0000-000000000001";

        // seedChange: a change to a copy of the stand-in's seed; ready: what the boot waits for (the logged-in profile);
        // newDevice: the client has no saved device id (a fresh install), else it is the seed player's device
        protected GameSession(Action<JsonNode> seedChange = null, Func<bool> ready = null, bool newDevice = false)
        {
            if (seedChange != null)
            {
                var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
                seedChange(seed);
                // A temporary copy, deleted in Dispose.
                File.WriteAllText(_seed = Path.GetTempFileName(), seed.ToJsonString());
            }
            int port = FreePort();
            server = Vellatix.GameServerStub.Server.Start(port, _seed);

            // World, prefs, device id and port must all be set before AppModules is made, because
            // the modules read them on boot.
            PlayerLoop.Reset();
            // Clears prefs left by an earlier test.
            PlayerPrefs.DeleteAll();
            SaveDevice(newDevice);
            PointAt(port);
            Object.Instantiate(Resources.Load<GameObject>("Boot/AppModules"));
            RunUntil(ready ?? (() => App.instance != null && App.instance.profile != null));
        }

        public void Dispose()
        {
            PlayerLoop.Reset();
            server.Stop();
            if (_seed != null) File.Delete(_seed);
        }

        // the client's saved device id: the seed player's, or none (a fresh install)
        public static void SaveDevice(bool fresh = false)
        {
            var file = Path.Combine(Application.persistentDataPath, ".com.fennerel.duels.id");
            // File.Delete does not throw when the file is already gone.
            if (fresh) File.Delete(file); else File.WriteAllText(file, SeedDevice);
        }

        public static int FreePort()
        {
            // Port 0 lets the OS pick a free port; the probe is stopped so the server can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // the host info assets are the client's setting for the server's address
        public static void PointAt(int port)
        {
            // The game server and realtime server hosts both move to the same port; _port is
            // private, so it is set by reflection.
            foreach (Object info in new Object[] { DB.GetItem<GameServerHostInfo>("GameServerHostInfo"), Resources.Load<RealtimeServerHostInfo>("DB/Server/RealtimeServerHostInfo") })
                info.GetType().GetField("_port", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(info, port);
        }

        // the player's profile as the server stand-in holds it now
        protected JsonObject ServerProfile()
        {
            // Asked through the handler directly, with the client's own profile id, so no HTTP
            // round trip is made.
            return (JsonObject)server.game.Handle("/general/login", new JsonObject { ["ids"] = new JsonArray(App.instance.profileIdentifier) })["profile"];
        }

        // a Button's onClick, as a tap on it calls it
        protected static void Tap(Component form, string path)
        {
            form.transform.Find(path).GetComponent<Button>().onClick.Invoke();
        }

        protected static T Popup<T>() where T : Component
        {
            // The first current popup that carries a T, or null if none does.
            return GUIPopups.instance.GetCurrentPopups().Select(p => p.GetComponent<T>()).FirstOrDefault(v => v != null);
        }

        public static void RunUntil(Func<bool> done, double seconds = 15)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                // The limit is wall-clock time, not frames: 15 seconds by default.
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out");
                PlayerLoop.RunFrame(1f / 60f);
                Thread.Sleep(2);
            }
        }
    }
}
