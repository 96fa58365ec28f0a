using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Vellatix;
using Vellatix.Duels;
using Vellatix.Json;
using Xunit;
using Object = UnityEngine.Object;

namespace Duels.Tests
{
    public class ScratchNetfitTests
    {
        static GameServerResponse Call(Action<Action<GameServerResponse>> f)
        {
            GameServerResponse r = null;
            f(x => r = x);
            for (int i = 0; i < 3000 && r == null; i++) { PlayerLoop.RunFrame(1f / 60f); Thread.Sleep(2); }
            Assert.NotNull(r);
            Assert.False(r.isError, r.exception?.text);
            Assert.False(r.json.ContainsKey("error"), r.json.jsonEncode());
            return r;
        }
        static void P(string s) { Console.WriteLine("SCRATCH " + s); }

        [Fact]
        public void AllDecode()
        {
            var server = Vellatix.GameServerStub.Server.Start(5391);
            try {
            PlayerLoop.Reset();
            typeof(GameServerHostInfo).GetField("_port", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(DB.GetItem<GameServerHostInfo>("GameServerHostInfo"), 5391);
            Object.Instantiate(Resources.Load<GameObject>("Boot/AppModules"));
            for (int i = 0; i < 10; i++) PlayerLoop.RunFrame(1f / 60f);
            Assert.NotNull(GameServer.instance);
            var go = new GameObject("C"); go.AddComponent<BalanceController>(); go.AddComponent<ShopController>(); go.AddComponent<SyncController>();
            var app = go.AddComponent<App>();
            var gs = GameServer.instance;
            var json = Call(gs.Login).json;
            app.profile = new Profile(json.GetChild("profile"));
            BalanceController.instance.Init(json.GetChild("balance"));
            ShopController.instance.Init(json.GetChild("shop"));
            SyncController.instance.Init(json.GetChild("profile"));
            var c = app.profile.character;
            P($"{c.name} parts={c.parts.Count} health={c.health.value} inUse={string.Join(",", c.actionsInUse.Select(a => a.info.name + ":" + a.lvl + ":" + a.multiplier + ":" + a.affectedStat.name))}");
            P("rt info " + Resources.Load<RealtimeServerHostInfo>("DB/Server/RealtimeServerHostInfo")?.connectionString + " field=" + typeof(Realtime).GetField("serverInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Realtime.instance) + " rt=" + Realtime.instance.gameObject.name);
            Realtime.instance.Connect();
            for (int i = 0; i < 500 && !Realtime.instance.isConnected; i++) { PlayerLoop.RunFrame(1f / 60f); Thread.Sleep(2); }
            P("rt connected " + Realtime.instance.isConnected);
            ChatPlayerMessage got = null; Realtime.OnClanMsg += m => got = m;
            bool gup = false; Realtime.OnGroupUpdated += () => gup = true;
            Realtime.instance.SubscribeForGroupChanges("g1");
            Call(r => gs.WriteToClan("hello", r));
            for (int i = 0; i < 500 && got == null; i++) { PlayerLoop.RunFrame(1f / 60f); Thread.Sleep(2); }
            P($"rt msg {got?.msg} {got?.author} {got?.role} {got?.date} isPlayer={got?.isPlayer}");
            json = Call(r => gs.Opponent(false, r)).json;
            P("opp " + json.GetDecoding<Character>("opponent").name);
            for (int k = 0; k < 4; k++) {
                json = Call(gs.LootBattle).json;
                var b = new LootBattle(json.GetChild("battle"));
                P($"loot win={b.isWin} loc={b.location?.name} opp={b.player2Character.name} n={b.actions.Count} reward={b.crateReward?.info?.name} rewards={Reward.GetRewardDecodings(json, "rewards").Length}");
                foreach (var a in b.actions.Take(6)) P($"  {a.info.name} isP={a.isPlayer} v={a.value} src={a.damage.source?.name} t={a.damage.target} res={a.result} dv={a.damage.value} st={string.Join(",", a.statuses.Select(s => s.info.name + ":" + s.target + ":" + s.remain + ":" + s.isNew + ":" + s.damage.value))}");
                var d = new DungeonBattle(json, null);
                Assert.Equal(b.actions.Count, d.actions.Count);
                json = Call(r => gs.CompleteRandomBattle(true, r)).json;
                P("complete " + json.jsonEncode().Substring(0, Math.Min(200, json.jsonEncode().Length)));
                if (b.crateReward != null) {
                    var oj = Call(gs.OpenCrate).json;
                    if (!oj.ContainsKey("error")) { var crate = oj.GetDecoding<Crate>("crate"); P($"crate {crate.info.name} open={crate.isOpen} rewards={string.Join(",", crate.rewards.Select(x => ((CharacterPartReward)x).characterPart.info.name))}"); }
                }
            }
            json = Call(gs.RankingGroup).json;
            var g = json.GetDecoding<RankingGroup>("group");
            P($"group {g.id} div={g.divisionInfo?.name} members={g.members.Count} first={g.members[0].name} secs={g.expiredTimer.secondsLeft} top={g.topRewards.Count}");
            var rb = Call(gs.RankBase).json.CreateDecoding<RankBase>();
            P($"rank {rb.gid} {rb.name} place={rb.place} div={rb.division?.name}");
            json = Call(r => gs.RankedBattle(g.id, g.members.First(m => !m.isEmpty && m.id != app.profile.id).id, r)).json;
            var rk = new RankedBattle(json);
            for (int i = 0; i < 100 && !gup; i++) { PlayerLoop.RunFrame(1f / 60f); Thread.Sleep(2); }
            P("gupdate " + gup);
            P($"ranked win={rk.isWin} mmr={rk.mmrTotal}/{rk.mmrDelta} n={rk.actions.Count}");
            json = Call(gs.Clan).json;
            var clan = json.GetDecoding<Clan>("clan");
            P($"clan {clan.name} badge={clan.badgeInfo?.name} country={clan.countryInfo?.name} members={clan.members.Count} msgs={clan.messages.Count} sys={clan.systemMessages.Count} storage={clan.storage.Count}:{clan.storage[0].part.info.name}:{clan.storage[0].date} online={clan.membersOnline}");
            var other = Call(r => gs.ClanInfo("clan2", r)).json.CreateDecoding<Clan>();
            P($"clan2 {other.name} {other.members.Count}");
            var pl = Call(r => gs.PlayerDetails("5a0000000000000000000003", r)).json.CreateDecoding<Player>();
            P($"player {pl.name} {pl.character.parts.Count}");
            json = Call(r => gs.RearrangeActions(c.actions.AsEnumerable().Reverse().Select((a, i) => { a.index = i; return a; }).ToArray(), r)).json;
            c.ApplyActions(json);
            P("order " + string.Join(",", c.actions.Select(a => a.info.name + "/" + a.partType.name + "/" + a.index)));
            json = Call(r => gs.LevelUpAction("Slash", r)).json;
            var la = json.GetDecoding<ProfileAction>("action");
            P($"levelup {la.info.name} lvl={la.lvl} amount={la.amount} mult={la.multiplier}");
            json = Call(r => gs.VerifyMasteriesChange(app.profile.masteries, r)).json;
            P("masteries " + json.jsonEncode());
            var inv = app.profile.inventory.parts[0];
            P("equip " + Call(r => gs.VerifyEquip(inv.id, r)).json.jsonEncode());
            var inv2 = app.profile.inventory.parts[1];
            P("disassemble " + Call(r => gs.VerifyDisassemble(inv2.id, r)).json.jsonEncode());
            P("rename " + Call(r => gs.RenameCharacter("Hero2", r)).json.jsonEncode());
            P("keys " + Call(gs.SyncKeys).json.jsonEncode() + " keys=" + GameDefaults.instance.keyCurrencyInfo.value);
            P("verify " + Call(r => gs.VerifyPurchase("com.vellatix.duels.keys.small", "r", "p", r)).json.jsonEncode());
            P("buy " + Call(r => gs.Buy("r", r)).json.jsonEncode());
            json = Call(gs.BuyActionCrate).json;
            P("actioncrate " + json.GetDecoding<ProfileAction>("action").info.name);
            json = Call(r => gs.MassBattle(3, r)).json;
            P("mass " + json.jsonEncode());
            } finally { server.Stop(); PlayerLoop.Reset(); }
        }
    }
}
