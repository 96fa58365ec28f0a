using System;
using System.Diagnostics;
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
    // the game's App modules logged in to the server stand-in, started in-process on a free loopback port
    public abstract class GameSession : IDisposable
    {
        protected readonly Vellatix.GameServerStub.Server server;

        protected GameSession()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = Vellatix.GameServerStub.Server.Start(port);

            PlayerLoop.Reset();
            SetPort(DB.GetItem<GameServerHostInfo>("GameServerHostInfo"), port);
            SetPort(Resources.Load<RealtimeServerHostInfo>("DB/Server/RealtimeServerHostInfo"), port);
            Object.Instantiate(Resources.Load<GameObject>("Boot/AppModules"));
            RunUntil(() => App.instance != null && App.instance.profile != null);
        }

        public void Dispose()
        {
            PlayerLoop.Reset();
            server.Stop();
        }

        static void SetPort(Object info, int port)
        {
            info.GetType().GetField("_port", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(info, port);
        }

        protected static void RunUntil(Func<bool> done, double seconds = 15)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out");
                PlayerLoop.RunFrame(1f / 60f);
                Thread.Sleep(2);
            }
        }
    }
}
