using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Vellatix;
using Vellatix.Duels;
using Xunit;
using Object = UnityEngine.Object;

namespace Duels.Tests
{
    public class ScratchNetfitTests
    {
        static void Run(Func<bool> done) { for (int i = 0; i < 1500 && !done(); i++) { PlayerLoop.RunFrame(1f / 60f); Thread.Sleep(2); } }
        [Fact]
        public void Rt()
        {
            var server = Vellatix.GameServerStub.Server.Start(5392);
            try {
                PlayerLoop.Reset();
                typeof(GameServerHostInfo).GetField("_port", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(DB.GetItem<GameServerHostInfo>("GameServerHostInfo"), 5392);
                typeof(RealtimeServerHostInfo).GetField("_port", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Resources.Load<RealtimeServerHostInfo>("DB/Server/RealtimeServerHostInfo"), 5392);
                Object.Instantiate(Resources.Load<GameObject>("Boot/AppModules"));
                Run(() => App.instance != null && App.instance.profile != null && Realtime.instance.isConnected);
                Console.WriteLine("SCRATCH connected " + Realtime.instance.isConnected);
                ChatPlayerMessage got = null; Realtime.OnClanMsg += m => got = m;
                int online = 0; Realtime.OnOnlineAmountChanged += n => online += n;
                bool gup = false; Realtime.OnGroupUpdated += () => gup = true;
                App.instance.WriteToClan("hello");
                Run(() => got != null);
                Console.WriteLine($"SCRATCH msg {got?.msg} {got?.author} {got?.role} {got?.date} isPlayer={got?.isPlayer}");
                Run(() => RankingController.instance != null && RankingController.instance.rankBase != null);
                Console.WriteLine("SCRATCH rank " + RankingController.instance?.rankBase?.gid);
                Realtime.instance.SubscribeForGroupChanges("g1"); for (int i = 0; i < 30; i++) { PlayerLoop.RunFrame(0.016f); Thread.Sleep(5); } GameServer.instance.RankedBattle("g1", "5a0000000000000000000003", r => Console.WriteLine("SCRATCH ranked " + r.json.ContainsKey("error")));
                Run(() => gup);
                Console.WriteLine("SCRATCH gupdate " + gup);
                var ws = new System.Net.WebSockets.ClientWebSocket();
                ws.ConnectAsync(new Uri("ws://127.0.0.1:5392/realtime?v=1&pid=5a0000000000000000000002"), default).Wait();
                Run(() => online != 0);
                Console.WriteLine("SCRATCH online " + online);
            } finally { server.Stop(); PlayerLoop.Reset(); }
        }
    }
}
