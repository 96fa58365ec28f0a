// Stand-in for the game server's command handlers: the players' state in memory by device id, answered with the JSON the client reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text.Json;
using System.Text.Json.Nodes;
using static Vellatix.GameServerStub.J;

namespace Vellatix.GameServerStub
{
	public class Game
	{
		const string Me = "Player", Nemesis = "Nemesis";

		readonly Catalog c;
		PlayerState me;
		readonly List<PlayerState> _players;
		readonly string _starter;
		readonly List<PlayerState> others;
		readonly List<ClanState> clans;
		readonly JsonObject shop;
		readonly RankingSeed rk;
		readonly Random rng = new Random(1);
		readonly Dictionary<string, Func<JsonObject, JsonObject>> _commands;
		readonly object _sync = new object();

		PlayerState _opponent;
		bool _activeBattle, _activeRanked;
		string _pendingCrate, _groupId = "g1";
		DateTime _keysLast = DateTime.UtcNow, _groupCreated = DateTime.UtcNow;
		List<Part> _tutorialParts;
		int _ids;

		public Action<ClanState, string, JsonObject> toClan = (_, _, _) => { };
		public Action<string, string, JsonObject> toGroup = (_, _, _) => { };
		public Func<string, bool> isOnline = _ => false;

		public Game(Seed seed)
		{
			c = seed.catalog; me = seed.player; others = seed.players; clans = seed.clans; shop = seed.shop; rk = seed.ranking;
			_players = new() { me }; _starter = JsonSerializer.Serialize(me, new JsonSerializerOptions { IncludeFields = true });
			_commands = new() {
				["/general/login"] = Login, ["/general/tutorial/complete"] = CompleteTutorial,
				["/profiles/rename"] = Rename, ["/profiles/registerFacebook"] = RegisterFacebook,
				["/profiles/details"] = Details, ["/profiles/syncKeys"] = _ => new() { ["_u"] = U(c.keys) },
				["/crates/buy"] = BuyCrate, ["/crates/action/buy"] = BuyActionCrate, ["/crates/open"] = OpenCrate,
				["/crates/apply"] = ApplyCrate, ["/crates/cancel"] = _ => { _pendingCrate = null; return new(); },
				["/battle/random"] = RandomBattle, ["/battle/opponent"] = Opponent, ["/battle/loot"] = LootBattle,
				["/battle/mass"] = MassBattle, ["/battle/ranked"] = RankedBattle,
				["/battle/random/complete"] = CompleteRandom, ["/battle/ranked/complete"] = CompleteRanked,
				["/shop/buy"] = _ => Unpaid(false), ["/shop/verify"] = _ => Unpaid(false),
				["/ranking/group"] = RankingGroup, ["/ranking/info"] = _ => RankBase(),
				["/clan"] = _ => me.clanId == null ? new() { ["clans"] = Arr(clans, BaseClanJson) } : new() { ["clan"] = ClanJson(MyClan()) },
				["/clan/info"] = ClanInfo, ["/clan/write"] = WriteToClan, ["/clan/brag"] = Brag, ["/clan/exchange"] = Exchange,
				["/clan/leave"] = LeaveClan, ["/clans/create"] = CreateClan, ["/clans/join"] = JoinClan,
				["/actions/rearrange"] = Rearrange, ["/actions/replace"] = ReplaceAction, ["/actions/levelup"] = LevelUp,
				["/masteries/change"] = ChangeMasteries, ["/inventory/equip"] = Equip, ["/inventory/disassemble"] = Disassemble,
			};
		}

		public string playerId => me.id;

		public string[] ClanmatesOf(string pid)
		{
			lock(_sync) return clans.FirstOrDefault(cl => cl.members.Any(m => m.id == pid))?.members.Select(m => m.id).ToArray() ?? new string[0];
		}


		// null: no such command.
		public JsonObject Handle(string command, JsonObject req)
		{
			if(!_commands.TryGetValue(command, out var handler)) return null;
			lock(_sync)
			{
				var player = command == "/general/login" ? me : _players.FirstOrDefault(p => p.id == Str(req, "id"));
				if(player == null) return Error(100, "Unknown profile");
				me = player;
				Replenish();
				return handler(req);
			}
		}

		#region Json of the state

		static JsonObject Unpaid(bool error)
		{
			var r = error ? Error(700, "Purchase not verified") : new JsonObject();
			r["verified"] = false;
			return r;
		}

		JsonObject PartJson(Part p)
		{
			var info = c.parts[p.info];
			return new() {
				["__id"] = p.id, ["__type"] = info.type, ["info"] = p.info, ["rarity"] = p.rarity, ["quality"] = p.quality, ["lvl"] = p.lvl,
				["stat"] = new JsonObject { ["info"] = info.stat, ["value"] = p.value },
				["resistances"] = Arr(p.res, r => new JsonObject { ["info"] = r.Key, ["value"] = r.Value }),
				["brms"] = Arr(p.brms, m => new JsonObject { ["info"] = m.Key, ["value"] = m.Value }), ["mpdpoints"] = Mpd(p), ["action"] = info.action
			};
		}

		int Mpd(Part p) => 2 * (c.rarities.IndexOf(p.rarity) + 1);

		internal static List<(string info, string partType, int index)> OrderItems(Catalog c, PlayerState p)
		{
			var list = new List<(string, string, int)>();
			for(int i = 0; i < p.parts.Count; i++)
			{
				var info = c.parts[p.parts[i].info];
				if(info.action != null) list.Add((info.action, info.type, p.order.TryGetValue(info.type, out int idx) ? idx : i));
			}
			return list.OrderBy(a => a.Item3).ToList();
		}

		JsonArray OrderJson(PlayerState p) => Arr(OrderItems(c, p), a => new JsonObject { ["info"] = a.info, ["index"] = a.index, ["partInfo"] = a.partType });

		JsonObject CharacterJson(PlayerState p) => new() {
			["_id"] = p.id, ["name"] = p.name, ["facebookId"] = p.facebookId, ["country"] = p.country,
			["stats"] = Arr(c.stats, s => new JsonObject { ["info"] = s.Key, ["value"] = s.Value }),
			["parts"] = Arr(p.parts, PartJson), ["actions"] = OrderJson(p),
			["actionsInUse"] = Arr(OrderItems(c, p).Select(a => a.info).Distinct(), a => ActionJson(p.actions.FirstOrDefault(x => x.info == a) ?? new ProfileAction { info = a }))
		};

		JsonObject ActionJson(ProfileAction a) => new() {
			["info"] = a.info, ["amount"] = a.amount, ["statInfo"] = c.actions[a.info].stat, ["lvl"] = a.lvl,
			["nextLvl"] = a.nextLvl, ["index"] = a.index, ["multiplier"] = a.multiplier > 0 ? a.multiplier : c.actions[a.info].multiplier
		};

		JsonObject MasteryJson(KeyValuePair<string, MasteryInfo> m) => new() {
			["info"] = m.Key, ["damageTypeInfo"] = m.Value.damageTypeInfo, ["points"] = me.masteries.GetValueOrDefault(m.Key),
			["maxPoints"] = m.Value.maxPoints, ["multiplierPerPoint"] = m.Value.multiplierPerPoint
		};

		JsonObject Changes() => new() { ["level"] = me.level, ["exp"] = me.exp, ["nextLevelExp"] = me.nextLevelExp, ["softCurrency"] = me.softCurrency };

		JsonObject ProfileJson()
		{
			var p = Changes();
			p["_id"] = me.id; p["name"] = me.name; p["country"] = me.country; p["hardCurrency"] = me.hardCurrency;
			p["location"] = me.location; p["clanId"] = me.clanId;
			p["character"] = CharacterJson(me);
			p["inventory"] = new JsonObject { ["limit"] = me.inventoryLimit, ["items"] = Arr(me.inventory, PartJson) };
			p["actions"] = Arr(me.actions, ActionJson);
			p["masteries"] = Arr(c.masteries, MasteryJson);
			foreach(var kv in U(c.keys, c.winstreak, c.mastery)) p[kv.Key] = Copy(kv.Value);
			if(_pendingCrate != null) p["_reward"] = CrateReward(_pendingCrate);
			return p;
		}

		JsonObject CrateReward(string crate) => new() { ["info"] = crate, ["price"] = c.crates[crate].price };

		JsonObject Balance() => new() {
			["actions"] = Arr(c.actions, a => new JsonObject {
				["_name"] = a.Key, ["type"] = a.Value.type, ["damageType"] = a.Value.damageType, ["qualityInfo"] = a.Value.quality,
				["isDefault"] = a.Value.isDefault, ["isNotInUse"] = false, ["affectedStat"] = a.Value.stat, ["multiplier"] = a.Value.multiplier,
				["statusInfo"] = a.Value.status, ["minMasteryPoints"] = a.Value.minMasteryPoints
			})
		};

		#endregion
		#region Currencies

		int Cur(string key) => (int)me.cur.GetValueOrDefault(key);
		void SetCur(string key, int value) => me.cur[key] = value;

		// "_u": every value of the named currencies, as CurrencyInfo.UpdateValues reads them.
		JsonObject U(params string[] names)
		{
			var u = new JsonObject();
			foreach(var kv in me.cur.Where(kv => names.Any(n => kv.Key.StartsWith(n + "@")))) u[kv.Key] = (int)kv.Value;
			if(names.Contains(c.keys)) u[c.keys + "@LastReplenish"] = Date(_keysLast);
			return u;
		}

		void Replenish()
		{
			int rate = Math.Max(1, Cur(c.keys + "@ReplenishRate")), max = Cur(c.keys + "@Max"), value = Cur(c.keys + "@Value");
			if(value >= max) { _keysLast = DateTime.UtcNow; return; }
			int n = (int)((DateTime.UtcNow - _keysLast).TotalSeconds / rate);
			SetCur(c.keys + "@Value", Math.Min(max, value + n));
			_keysLast = _keysLast.AddSeconds(n * rate);
		}

		bool Spend(string key, int amount)
		{
			if(Cur(key) < amount) return false;
			SetCur(key, Cur(key) - amount);
			return true;
		}

		#endregion
		#region Parts

		Part NewPart(List<string> rarities)
		{
			var info = c.parts.Keys.ElementAt(rng.Next(c.parts.Count));
			var pi = c.parts[info];
			var part = new Part {
				id = "p" + Guid.NewGuid().ToString("N").Substring(0, 10), info = info,
				rarity = rarities[rng.Next(rarities.Count)], quality = c.qualities[rng.Next(c.qualities.Count)]
			};
			int r = c.rarities.IndexOf(part.rarity);
			part.value = rng.Next(pi.min, pi.max + 1) * (100 + 25 * r) / 100;
			if(r > 0) part.res[c.resistances.Keys.ElementAt(rng.Next(c.resistances.Count))] = 5 * r;
			if(r > 0) part.brms[c.modificators[rng.Next(c.modificators.Count)]] = r / 20.0;
			return part;
		}

		string TypeOf(Part p) => c.parts[p.info].type;

		Part Owned(JsonObject req) => me.inventory.FirstOrDefault(p => p.id == Str(req, "partId"));

		// The part leaves the inventory and replaces the equipped part of its type, which goes to the inventory.
		void Wear(Part part)
		{
			me.inventory.Remove(part);
			var old = me.parts.FirstOrDefault(p => TypeOf(p) == TypeOf(part));
			if(old != null) { me.parts[me.parts.IndexOf(old)] = part; me.inventory.Add(old); }
			else me.parts.Add(part);
		}

		JsonObject PartsResponse() => new() { ["parts"] = Arr(me.parts, PartJson) };

		#endregion
		#region General and profiles

		JsonObject Login(JsonObject req)
		{
			if(req["ids"] is not JsonArray ids || ids.Count == 0) return Error(100, "No profile identifier");
			me = _players.FirstOrDefault(p => ids.Any(i => p.ids.Contains(i?.ToString()))) ?? NewPlayer(ids);
			if(me.tutorial) return new() { ["tutorial"] = Tutorial() };
			return new() { ["profile"] = ProfileJson(), ["balance"] = Balance(), ["shop"] = Copy(shop) };
		}

		// a device the server does not know: a new player with the seed player's starter values, who starts with the tutorial
		PlayerState NewPlayer(JsonArray ids)
		{
			var p = JsonSerializer.Deserialize<PlayerState>(_starter, new JsonSerializerOptions { IncludeFields = true });
			p.id = "5b" + Guid.NewGuid().ToString("N").Substring(0, 22); p.ids = ids.Select(i => i?.ToString()).ToList(); p.clanId = null; p.tutorial = true;
			_players.Add(p);
			return p;
		}

		JsonObject Tutorial()
		{
			var crateName = c.crates.Keys.First();
			_tutorialParts = Enumerable.Range(0, 3).Select(_ => NewPart(c.crates[crateName].rarities)).ToList();
			var t = new JsonObject { ["index"] = 0, ["profile"] = ProfileJson() };
			for(int i = 0; i < 3; i++)
			{
				// the tutorial's duels are scripted wins: replay until the player wins
				JsonObject battle; bool win; int tries = 0;
				do battle = Fight(others[i % others.Count], out win); while(!win && ++tries < 100);
				if(win) battle["reward"] = CrateReward(crateName);
				t["battle" + (i + 1)] = battle;
			}
			t["partCrate"] = new JsonObject {
				["info"] = crateName, ["price"] = 0, ["isOpen"] = true,
				["rewards"] = Arr(_tutorialParts, p => new JsonObject { ["type"] = "CharacterPart", ["reward"] = PartJson(p) })
			};
			return t;
		}

		JsonObject CompleteTutorial(JsonObject req)
		{
			if(!me.tutorial) return Error(100, "Tutorial already completed");
			var name = Str(req, "name")?.Trim();
			if(string.IsNullOrEmpty(name)) return Error(100, "Name is empty");
			var part = _tutorialParts?.FirstOrDefault(p => p.id == Str(req, "partId"));
			if(part == null) return Error(600, "Unknown part");
			me.inventory.Add(part);
			Wear(part);
			me.name = name;
			me.tutorial = false;
			return new() { ["profile"] = ProfileJson(), ["balance"] = Balance(), ["shop"] = Copy(shop) };
		}

		JsonObject Rename(JsonObject req)
		{
			var name = Str(req, "name")?.Trim();
			if(string.IsNullOrEmpty(name)) return Error(100, "Name is empty");
			me.name = name;
			clans.SelectMany(cl => cl.members).Where(m => m.id == me.id).ToList().ForEach(m => m.name = name);
			return new() { ["characterChanges"] = new JsonObject { ["name"] = name } };
		}

		JsonObject RegisterFacebook(JsonObject req)
		{
			var fb = Str(req, "facebookId");
			if(string.IsNullOrEmpty(fb)) return Error(100, "Facebook id is empty");
			me.facebookId = fb;
			if(!string.IsNullOrEmpty(Str(req, "name"))) me.name = Str(req, "name");
			return new() { ["characterChanges"] = new JsonObject { ["facebookId"] = fb, ["name"] = me.name } };
		}

		PlayerState PlayerById(string id) => _players.Concat(others).FirstOrDefault(p => p.id == id);

		JsonObject Details(JsonObject req)
		{
			var p = PlayerById(Str(req, "playerId"));
			if(p == null) return Error(100, "Unknown player");
			return new() { ["_id"] = p.id, ["name"] = p.name, ["character"] = CharacterJson(p) };
		}

		#endregion
		#region Battles and crates

		JsonObject Fight(PlayerState enemy, out bool win)
		{
			var a = Battle.FighterOf(c, me, Me);
			var b = Battle.FighterOf(c, enemy, Nemesis);
			var (w, log) = Battle.Fight(c, a, b, rng);
			win = w;
			return new() { ["location"] = me.location, ["opponent"] = CharacterJson(enemy), ["result"] = w, ["log"] = log };
		}

		PlayerState RandomOther(PlayerState except)
		{
			var pool = others.Where(p => p != except).ToList();
			return pool.Count > 0 ? pool[rng.Next(pool.Count)] : except;
		}

		void Gain(int exp, int soft)
		{
			me.exp += exp;
			me.softCurrency += soft;
			while(me.exp >= me.nextLevelExp) { me.exp -= me.nextLevelExp; me.level++; me.nextLevelExp = me.nextLevelExp * 3 / 2; }
		}

		JsonObject Opponent(JsonObject req)
		{
			if(_opponent == null || Bool(req, "reroll")) _opponent = RandomOther(_opponent);
			return new() { ["opponent"] = CharacterJson(_opponent) };
		}

		JsonObject LootBattle(JsonObject req)
		{
			_opponent ??= RandomOther(null);
			var battle = Fight(_opponent, out bool win);
			_opponent = null;
			_activeBattle = true;
			_pendingCrate = null;
			var resp = new JsonObject();
			if(win)
			{
				Gain(10, 25);
				int total = c.crates.Values.Where(cr => cr.chance > 0).Sum(cr => cr.chance), roll = rng.Next(Math.Max(1, total));
				_pendingCrate = c.crates.FirstOrDefault(cr => cr.Value.chance > 0 && (roll -= cr.Value.chance) < 0).Key;
				if(_pendingCrate != null) battle["reward"] = CrateReward(_pendingCrate);
			}
			if(CountWinstreak(win)) resp["rewards"] = new JsonArray(new JsonObject { ["type"] = "Key", ["reward"] = 2 });
			foreach(var kv in battle) resp[kv.Key] = Copy(kv.Value);
			resp["battle"] = battle;
			resp[c.winstreak + "@Value"] = Cur(c.winstreak + "@Value");
			resp["_u"] = U(c.keys, c.winstreak);
			return resp;
		}

		// a win adds to the winstreak and a full streak pays two keys (true) and starts again; a loss resets it
		bool CountWinstreak(bool win)
		{
			string ws = c.winstreak + "@Value";
			if(!win) { SetCur(ws, 0); return false; }
			SetCur(ws, Cur(ws) + 1);
			if(Cur(ws) < Cur(c.winstreak + "@Max")) return false;
			SetCur(ws, 0);
			SetCur(c.keys + "@Value", Cur(c.keys + "@Value") + 2);
			return true;
		}

		JsonObject RandomBattle(JsonObject req)
		{
			var battle = Fight(RandomOther(null), out _);
			_activeBattle = true;
			_pendingCrate = null;
			var resp = (JsonObject)Copy(battle);
			resp["battle"] = battle;
			return resp;
		}

		JsonObject MassBattle(JsonObject req)
		{
			int amount = Int(req, "amount");
			if(amount < 1 || amount > 10) return Error(100, "Wrong amount of battles");
			var results = new JsonArray();
			int wins = 0;
			for(int i = 0; i < amount; i++)
			{
				var enemy = RandomOther(null);
				Fight(enemy, out bool win);
				if(win) { wins++; Gain(10, 25); }
				CountWinstreak(win); // each counts toward the winstreak as a loot battle does
				results.Add(new JsonObject { ["opponent"] = enemy.name, ["result"] = win });
			}
			return new() { ["battles"] = results, ["wins"] = wins, ["changes"] = Changes(), ["_u"] = U(c.keys, c.winstreak) };
		}

		JsonObject CompleteRandom(JsonObject req)
		{
			if(!_activeBattle) return Error(300, "No active battle to complete");
			_activeBattle = false;
			var changes = Changes();
			if(Bool(req, "lootCrate") && _pendingCrate != null)
			{
				changes["_reward"] = CrateReward(_pendingCrate);
				return new() { ["crate"] = CrateReward(_pendingCrate), ["changes"] = changes };
			}
			_pendingCrate = null;
			return new() { ["changes"] = changes };
		}

		JsonObject OpenCrate(JsonObject req)
		{
			if(_pendingCrate == null) return Error(500, "No active crate to open");
			var resp = Open(_pendingCrate);
			if(resp.ContainsKey("crate")) _pendingCrate = null;
			return resp;
		}

		// a crate of the Store sold for keys at its catalogue price, opened as a won crate is
		JsonObject BuyCrate(JsonObject req)
		{
			if(shop["crates"] is not JsonArray sold || !sold.Any(cr => Str((JsonObject)cr, "info") == Str(req, "info"))) return Error(100, "Unknown crate");
			return Open(Str(req, "info"));
		}

		// the crate's price in keys spent and its parts rolled into the inventory
		JsonObject Open(string name)
		{
			var crate = c.crates[name];
			if(!Spend(c.keys + "@Value", crate.price)) return Error(150, "Insufficient keys");
			var parts = Enumerable.Range(0, crate.amount).Select(_ => NewPart(crate.rarities)).ToList();
			me.inventory.AddRange(parts);
			var json = CrateReward(name);
			json["isOpen"] = true;
			json["rewards"] = Arr(parts, p => new JsonObject { ["type"] = "CharacterPart", ["reward"] = PartJson(p) });
			return new() { ["crate"] = json, ["changes"] = Changes(), ["_u"] = U(c.keys) };
		}

		JsonObject ApplyCrate(JsonObject req)
		{
			var part = Owned(req);
			if(part == null) return Error(600, "Unknown part");
			Wear(part);
			return PartsResponse();
		}

		JsonObject BuyActionCrate(JsonObject req)
		{
			if(!Spend(c.keys + "@Value", c.actionCratePrice)) return Error(150, "Insufficient keys");
			var name = c.actions.Keys.ElementAt(rng.Next(c.actions.Count));
			var action = me.actions.FirstOrDefault(a => a.info == name);
			if(action == null) me.actions.Add(action = new ProfileAction { info = name });
			action.amount++;
			return new() { ["action"] = ActionJson(action), ["_u"] = U(c.keys) };
		}

		#endregion
		#region Ranking

		List<PlayerState> GroupMembers() => new[] { me }.Concat(others).Take(16).ToList();

		static int Wins(int mask) => BitOperations.PopCount((uint)mask);

		// Places as the client sorts them: more wins first, then the higher index.
		List<PlayerState> Standings() => GroupMembers().Select((p, i) => (p, i)).OrderByDescending(x => Wins(x.p.winsMask)).ThenByDescending(x => x.i).Select(x => x.p).ToList();

		JsonArray ExpireGroup()
		{
			if(DateTime.UtcNow < _groupCreated.AddHours(rk.durationHours)) return null;
			int place = Standings().IndexOf(me);
			var rewards = (JsonArray)Copy(place < rk.topPlaces ? rk.topRewards : place < rk.topPlaces + rk.middlePlaces ? rk.middleRewards : rk.bottomRewards);
			foreach(var r in rewards.OfType<JsonObject>().Where(r => Str(r, "type") == "Key")) SetCur(c.keys + "@Value", Cur(c.keys + "@Value") + Int(r, "reward"));
			foreach(var r in rewards.OfType<JsonObject>().Where(r => Str(r, "type") == "MasteryPoint")) SetCur(c.mastery + "@Value", Cur(c.mastery + "@Value") + 1);
			// the top places move the player up a division, the bottom ones down, as far as the divisions go
			int d = rk.divisions.IndexOf(rk.division), to = place < rk.topPlaces ? d + 1 : place >= rk.topPlaces + rk.middlePlaces ? d - 1 : d;
			if(d >= 0 && to != d && to >= 0 && to < rk.divisions.Count) rewards.Add(new JsonObject { ["type"] = "Relegation", ["reward"] = rk.division = rk.divisions[to] });
			GroupMembers().ForEach(p => p.winsMask = 0);
			_groupCreated = DateTime.UtcNow;
			_groupId = "g" + (++_ids + 1);
			return rewards;
		}

		JsonObject RankingGroup(JsonObject req)
		{
			var rewards = ExpireGroup();
			var members = GroupMembers();
			var group = new JsonObject {
				["_id"] = _groupId, ["division"] = rk.division, ["_sdt"] = Now, ["createdAt"] = Date(_groupCreated),
				["expiredAt"] = Date(_groupCreated.AddHours(rk.durationHours)), ["winsMask"] = me.winsMask,
				["members"] = Arr(Enumerable.Range(0, 16), i => i < members.Count ? new JsonObject {
					["pid"] = members[i].id, ["name"] = members[i].name, ["country"] = members[i].country,
					["facebookId"] = members[i].facebookId, ["i"] = i, ["winsMask"] = members[i].winsMask
				} : new JsonObject { ["isEmpty"] = true }),
				["topRewards"] = Copy(rk.topRewards), ["middleRewards"] = Copy(rk.middleRewards), ["bottomRewards"] = Copy(rk.bottomRewards),
				["topRewardPlaces"] = rk.topPlaces, ["middleRewardPlaces"] = rk.middlePlaces
			};
			var resp = (JsonObject)Copy(group);
			resp["group"] = group;
			if(rewards != null) { resp["rewards"] = rewards; resp["_u"] = U(c.keys, c.mastery); }
			return resp;
		}

		JsonObject RankBase() => new() {
			["gid"] = _groupId, ["name"] = me.name, ["place"] = Standings().IndexOf(me), ["wins"] = Wins(me.winsMask), ["isActive"] = true,
			["division"] = rk.division, ["_sdt"] = Now, ["expiredAt"] = Date(_groupCreated.AddHours(rk.durationHours))
		};

		JsonObject RankedBattle(JsonObject req)
		{
			ExpireGroup();
			if(Str(req, "groupId") != _groupId) return Error(100, "Unknown group");
			var members = GroupMembers();
			var enemy = members.FirstOrDefault(p => p != me && p.id == Str(req, "enemyId"));
			if(enemy == null) return Error(100, "Unknown player");
			int bit = 1 << members.IndexOf(enemy);
			if((me.winsMask & bit) != 0) return Error(100, "Already won against this player");
			var resp = Fight(enemy, out bool win);
			int delta = win ? 15 : -10;
			me.mmr += delta;
			if(win) { me.winsMask |= bit; Gain(15, 25); }
			_activeRanked = true;
			resp["mmrTotal"] = me.mmr;
			resp["mmrDelta"] = delta;
			toGroup(_groupId, "gupdate", new JsonObject { ["gid"] = _groupId });
			return resp;
		}

		JsonObject CompleteRanked(JsonObject req)
		{
			if(!_activeRanked) return Error(300, "No active battle to complete");
			_activeRanked = false;
			return new() { ["changes"] = Changes() };
		}

		#endregion
		#region Clans

		ClanState MyClan() => clans.FirstOrDefault(cl => cl.id == me.clanId);

		JsonObject BaseClanJson(ClanState cl) => new() {
			["_id"] = cl.id, ["name"] = cl.name, ["badgeInfo"] = cl.badgeInfo, ["countryInfo"] = cl.countryInfo,
			["currentMembers"] = cl.members.Count, ["maxMembers"] = cl.maxMembers, ["exp"] = cl.exp, ["lvl"] = cl.lvl, ["expToNextLvl"] = cl.expToNextLvl
		};

		JsonObject ClanJson(ClanState cl)
		{
			var j = BaseClanJson(cl);
			j["members"] = Arr(cl.members, m => new JsonObject { ["id"] = m.id, ["name"] = m.name, ["role"] = m.role });
			j["msgs"] = Arr(cl.msgs, Copy);
			j["sysmsgs"] = Arr(cl.sysmsgs, Copy);
			j["brags"] = Arr(cl.brags, Copy);
			j["storage"] = Arr(cl.storage, s => new JsonObject { ["author"] = s.author, ["date"] = s.date, ["part"] = PartJson(s.part) });
			j["membersOnline"] = cl.members.Count(m => isOnline(m.id) || PlayerById(m.id)?.online == true);
			return j;
		}

		JsonObject ClanInfo(JsonObject req)
		{
			var cl = clans.FirstOrDefault(x => x.id == Str(req, "clanId"));
			return cl == null ? Error(100, "Unknown clan") : ClanJson(cl);
		}

		JsonObject Said(ClanState cl, string key, JsonNode value)
		{
			var role = cl.members.First(m => m.id == me.id).role;
			return new() { ["id"] = me.id, ["author"] = me.name, ["role"] = role, [key] = value, ["date"] = Now };
		}

		JsonObject WriteToClan(JsonObject req)
		{
			var cl = MyClan();
			if(cl == null) return Error(100, "Not in a clan");
			var text = Str(req, "msg");
			if(string.IsNullOrWhiteSpace(text)) return Error(100, "Message is empty");
			var msg = Said(cl, "msg", text);
			cl.msgs.Add(msg);
			toClan(cl, "msg", (JsonObject)Copy(msg));
			return new();
		}

		JsonObject Brag(JsonObject req)
		{
			var cl = MyClan();
			if(cl == null) return Error(100, "Not in a clan");
			var part = Owned(req);
			if(part == null) return Error(600, "Unknown part");
			me.inventory.Remove(part);
			var msg = Said(cl, "part", PartJson(part));
			cl.storage.Add(new Stored { author = me.name, date = Str(msg, "date"), part = part });
			cl.brags.Add(msg);
			toClan(cl, "brag", (JsonObject)Copy(msg));
			return new();
		}

		JsonObject Exchange(JsonObject req)
		{
			var cl = MyClan();
			if(cl == null) return Error(100, "Not in a clan");
			var stored = cl.storage.FirstOrDefault(s => s.part.id == Str(req, "partId"));
			if(stored == null) return Error(600, "Unknown part");
			cl.storage.Remove(stored);
			var old = me.parts.FirstOrDefault(p => TypeOf(p) == TypeOf(stored.part));
			if(old != null) { me.parts[me.parts.IndexOf(old)] = stored.part; cl.storage.Add(new Stored { author = me.name, date = Now, part = old }); }
			else me.parts.Add(stored.part);
			return PartsResponse();
		}

		void JoinLeave(ClanState cl, bool join)
		{
			var msg = new JsonObject { ["id"] = me.id, ["name"] = me.name, ["join"] = join, ["date"] = Now };
			cl.sysmsgs.Add(msg);
			toClan(cl, "sysmsg", (JsonObject)Copy(msg));
		}

		JsonObject LeaveClan(JsonObject req)
		{
			var cl = MyClan();
			if(cl == null || cl.id != Str(req, "clanId")) return Error(100, "Not a member of this clan");
			JoinLeave(cl, false);
			cl.members.RemoveAll(m => m.id == me.id);
			me.clanId = null;
			return new() { ["clans"] = Arr(clans, BaseClanJson) };
		}

		JsonObject CreateClan(JsonObject req)
		{
			var name = Str(req, "name")?.Trim();
			if(string.IsNullOrEmpty(name)) return Error(100, "Clan name is empty");
			if(me.clanId != null) return Error(100, "Already in a clan");
			if(clans.Any(cl => cl.name == name)) return Error(100, "Clan name is taken");
			var clan = new ClanState { id = "c" + Guid.NewGuid().ToString("N").Substring(0, 8), name = name, badgeInfo = Str(req, "badgeInfo"), countryInfo = Str(req, "countryInfo") ?? "XX" };
			clan.members.Add(new Member { id = me.id, name = me.name, role = "leader" });
			clans.Add(clan);
			me.clanId = clan.id;
			return new() { ["clan"] = ClanJson(clan) };
		}

		JsonObject JoinClan(JsonObject req)
		{
			if(me.clanId != null) return Error(100, "Already in a clan");
			var cl = clans.FirstOrDefault(x => x.id == Str(req, "clanId"));
			if(cl == null) return Error(100, "Unknown clan");
			if(cl.members.Count >= cl.maxMembers) return Error(100, "Clan is full");
			cl.members.Add(new Member { id = me.id, name = me.name });
			me.clanId = cl.id;
			JoinLeave(cl, true);
			return new() { ["clan"] = ClanJson(cl) };
		}

		#endregion
		#region Actions, masteries, inventory

		JsonObject Rearrange(JsonObject req)
		{
			if(req["actions"] is not JsonArray posted || posted.Count == 0) return Error(100, "No actions");
			var items = OrderItems(c, me);
			var order = new Dictionary<string, int>();
			foreach(var a in posted.OfType<JsonObject>())
			{
				if(!items.Any(i => i.partType == Str(a, "partInfo"))) return Error(100, "Unknown action");
				order[Str(a, "partInfo")] = Int(a, "index");
			}
			foreach(var kv in order) me.order[kv.Key] = kv.Value;
			var sorted = OrderItems(c, me);
			for(int i = 0; i < sorted.Count; i++) me.order[sorted[i].partType] = i;
			return new() { ["actions"] = OrderJson(me) };
		}

		JsonObject ReplaceAction(JsonObject req)
		{
			var old = me.actions.FirstOrDefault(a => a.info == Str(req, "oldId"));
			var now = me.actions.FirstOrDefault(a => a.info == Str(req, "newId"));
			if(old == null || now == null) return Error(100, "Unknown action");
			now.index = old.index;
			old.index = -1;
			return new() { ["actions"] = Arr(me.actions, ActionJson) };
		}

		JsonObject LevelUp(JsonObject req)
		{
			var a = me.actions.FirstOrDefault(x => x.info == Str(req, "info"));
			if(a == null) return Error(100, "Unknown action");
			if(a.amount < a.nextLvl) return Error(100, "Not enough cards to level up");
			a.amount -= a.nextLvl;
			a.lvl++;
			a.nextLvl *= 2;
			a.multiplier = c.actions[a.info].multiplier * (1 + 0.1f * (a.lvl - 1));
			return new() { ["action"] = ActionJson(a) };
		}

		JsonObject ChangeMasteries(JsonObject req)
		{
			var posted = (req["masteries"] as JsonArray)?.OfType<JsonObject>().ToList();
			int free = me.masteries.Values.Sum() + Cur(c.mastery + "@Value");
			var next = new Dictionary<string, int>(me.masteries);
			foreach(var m in posted ?? new())
			{
				var name = Str(m, "info");
				int points = Int(m, "points", -1);
				if(name == null || !c.masteries.ContainsKey(name) || points < 0 || points > c.masteries[name].maxPoints) return new() { ["verified"] = false };
				next[name] = points;
			}
			if(posted == null || next.Values.Sum() > free) return new() { ["verified"] = false };
			me.masteries.Clear();
			foreach(var kv in next) me.masteries[kv.Key] = kv.Value;
			SetCur(c.mastery + "@Value", free - next.Values.Sum());
			return new() { ["verified"] = true, ["_u"] = U(c.mastery) };
		}

		static JsonObject NotVerified()
		{
			var r = Error(600, "Unknown part");
			r["verified"] = false;
			return r;
		}

		JsonObject Equip(JsonObject req)
		{
			var part = Owned(req);
			if(part == null) return NotVerified();
			Wear(part);
			return new() { ["verified"] = true };
		}

		JsonObject Disassemble(JsonObject req)
		{
			var part = Owned(req);
			if(part == null) return NotVerified();
			me.inventory.Remove(part);
			string m = c.mastery;
			SetCur(m + "@Now", Cur(m + "@Now") + Mpd(part));
			var resp = new JsonObject { ["verified"] = true };
			if(Cur(m + "@Now") >= Cur(m + "@Next"))
			{
				SetCur(m + "@Now", Cur(m + "@Now") - Cur(m + "@Next"));
				SetCur(m + "@Value", Cur(m + "@Value") + 1);
				SetCur(m + "@Level", Cur(m + "@Level") + 1);
				SetCur(m + "@Next", Cur(m + "@Next") + 5);
				resp["rewards"] = new JsonArray(new JsonObject { ["type"] = "MasteryPoint" });
			}
			resp["_u"] = U(m);
			return resp;
		}

		#endregion
	}
}
