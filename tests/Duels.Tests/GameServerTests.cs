using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Vellatix;
using Vellatix.Duels;
using Xunit;
using Object = UnityEngine.Object;

namespace Duels.Tests
{
    // the game's App modules log in to the server stand-in, started in-process on a free loopback port
    public class GameServerTests : IDisposable
    {
        readonly Vellatix.GameServerStub.Server _server;

        public GameServerTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _server = Vellatix.GameServerStub.Server.Start(port);

            PlayerLoop.Reset();
            SetPort(DB.GetItem<GameServerHostInfo>("GameServerHostInfo"), port);
            SetPort(Resources.Load<RealtimeServerHostInfo>("DB/Server/RealtimeServerHostInfo"), port);
            Object.Instantiate(Resources.Load<GameObject>("Boot/AppModules"));
            RunUntil(() => App.instance != null && App.instance.profile != null);
        }

        public void Dispose()
        {
            PlayerLoop.Reset();
            _server.Stop();
        }

        static void SetPort(Object info, int port)
        {
            info.GetType().GetField("_port", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(info, port);
        }

        static void RunUntil(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed.TotalSeconds < 15, "timed out");
                PlayerLoop.RunFrame(1f / 60f);
                Thread.Sleep(2);
            }
        }

        [Fact]
        public void LoginBuildsTheProfile()
        {
            var profile = App.instance.profile;
            Assert.Equal(_server.game.playerId, profile.id);
            Assert.Equal("Hero", profile.character.name);
            Assert.Equal("LongSword", profile.character.parts.Single(p => p.id == "p007").info.name);
            Assert.Equal(250, profile.character.health.value);
            Assert.Equal(new[] { "Bash", "Slash", "Regrowth", "Heal" }, profile.character.actionsInUse.Select(a => a.info.name));
            Assert.Equal(3, profile.inventory.parts.Length);
            Assert.Equal(5, DB.GetItem<CurrencyInfo>("Keys").value);
        }

        [Fact]
        public void RejectedRequestShowsItsErrorThroughServerErrors()
        {
            // only a part from the inventory may be sent to the clan: the server answers {"error": {"code": 600, ...}}
            App.instance.SendPartToClan(App.instance.profile.character.parts[0]);
            RunUntil(() => Object.FindObjectsOfType<ErrorGUIView>().Any(v => v.errorText == "Unknown part"));
        }
    }
}
