// Stand-in for the game server's battle engine: plays a duel out from both characters' actions and stats.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Vellatix.GameServerStub
{
	class Fighter
	{
		public string target;
		public Dictionary<string, int> stats = new();
		public Dictionary<string, int> resist = new();
		public Dictionary<string, float> multipliers = new();
		public Dictionary<string, int> masteryBonus = new();
		public List<string> actions = new();
		public int hp, maxHp, next;
		public List<(string info, int remain, int value)> statuses = new();

		public int Stat(string name) => stats.TryGetValue(name, out int v) ? v : 0;
	}

	static class Battle
	{
		const int MaxTurns = 30;

		public static Fighter FighterOf(Catalog c, PlayerState p, string target)
		{
			var f = new Fighter { target = target };
			foreach(var s in c.stats) f.stats[s.Key] = s.Value;
			foreach(var part in p.parts)
			{
				if(!c.parts.TryGetValue(part.info, out var info)) continue;
				f.stats[info.stat] = f.Stat(info.stat) + part.value;
				foreach(var r in part.res)
				{
					if(c.resistances.TryGetValue(r.Key, out string dt)) f.resist[dt] = (f.resist.TryGetValue(dt, out int v) ? v : 0) + r.Value;
				}
			}
			foreach(var a in Game.OrderItems(c, p)) f.actions.Add(a.info);
			foreach(var a in p.actions) f.multipliers[a.info] = a.multiplier;
			foreach(var m in p.masteries)
			{
				if(c.masteries.TryGetValue(m.Key, out var mi)) f.masteryBonus[mi.damageType] = m.Value * mi.multiplierPerPoint;
			}
			f.hp = f.maxHp = Math.Max(1, f.Stat(c.healthStat));
			return f;
		}

		// Returns whether `a` won, and the log the client replays (BattleAction entries).
		public static (bool win, JsonArray log) Fight(Catalog c, Fighter a, Fighter b, Random rng)
		{
			var log = new JsonArray();
			var first = b.Stat(c.agilityStat) > a.Stat(c.agilityStat) ? b : a;
			for(int turn = 0; turn < MaxTurns; turn++)
			{
				var att = (turn % 2 == 0) == (first == a) ? a : b;
				var def = att == a ? b : a;
				var statuses = Tick(c, b, false, Tick(c, a, true));
				if(att.actions.Count == 0) continue;
				string name = att.actions[att.next++ % att.actions.Count];
				var info = c.actions[name];
				float mult = (att.multipliers.TryGetValue(name, out float m) && m > 0 ? m : info.multiplier)
					* (1 + (att.masteryBonus.TryGetValue(info.damageType, out int bonus) ? bonus : 0) / 100f);
				int amount = (int)Math.Floor(att.Stat(info.stat) * mult);
				string result = "Success";
				var target = info.type == "Defensive" ? att : def;
				if(target == def)
				{
					double r = rng.NextDouble();
					double dodge = Math.Clamp(0.2 * def.Stat(c.agilityStat) / Math.Max(1, att.Stat(c.agilityStat) + def.Stat(c.agilityStat)), 0.02, 0.25);
					if(r < dodge) { result = "Dodge"; amount = 0; }
					else if(r < dodge + 0.1) { result = "Block"; amount /= 2; }
					else if(r < dodge + 0.25) { result = "Critical"; amount = amount * 3 / 2; }
					if(def.resist.TryGetValue(info.damageType, out int res)) amount = amount * (100 - Math.Clamp(res, 0, 90)) / 100;
					amount = -amount;
				}
				Apply(target, amount, false);
				if(info.status != null && result != "Dodge" && c.statuses.TryGetValue(info.status, out var st))
				{
					int tick = Math.Max(1, (int)Math.Abs(amount * st.multiplier)) * (st.type == "Defensive" ? 1 : -1);
					var bearer = st.type == "Defensive" ? att : def;
					bearer.statuses.RemoveAll(s => s.info == info.status);
					bearer.statuses.Add((info.status, st.duration, tick));
					statuses.Add(StatusJson(info.status, st.duration, bearer, bearer == a, true, tick, st.damageType));
				}
				log.Add(new JsonObject {
					["info"] = name, ["value"] = Math.Abs(amount), ["isPlayer"] = att == a, ["dmgSource"] = info.damageType,
					["damage"] = Damage(name, info.damageType, target, amount, result), ["statuses"] = statuses
				});
				if(def.hp <= 0) return (def == b, log);
			}
			return ((double)a.hp / a.maxHp >= (double)b.hp / b.maxHp, log);
		}

		static JsonArray Tick(Catalog c, Fighter f, bool isPlayer, JsonArray list = null)
		{
			list ??= new JsonArray();
			for(int i = f.statuses.Count - 1; i >= 0; i--)
			{
				var s = f.statuses[i];
				Apply(f, s.value, true);
				list.Add(StatusJson(s.info, s.remain - 1, f, isPlayer, false, s.value, c.statuses[s.info].damageType));
				if(s.remain <= 1) f.statuses.RemoveAt(i);
				else f.statuses[i] = (s.info, s.remain - 1, s.value);
			}
			return list;
		}

		// Over-time damage never kills: only a blow ends the duel.
		static void Apply(Fighter f, int amount, bool overTime) => f.hp = Math.Clamp(f.hp + amount, overTime ? Math.Min(1, f.hp) : 0, f.maxHp);

		static JsonObject StatusJson(string info, int remain, Fighter bearer, bool isPlayer, bool isNew, int value, string type) => new() {
			["info"] = info, ["remain"] = remain, ["target"] = bearer.target, ["isPlayer"] = isPlayer, ["isNew"] = isNew,
			["damage"] = Damage(info, type, bearer, value, "Success")
		};

		static JsonObject Damage(string source, string type, Fighter target, int value, string result) => new() {
			["source"] = source, ["type"] = type, ["target"] = target.target, ["value"] = value, ["result"] = result
		};
	}
}
