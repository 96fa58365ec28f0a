// Stand-in for the game server's data: the seed file's shape, the players, clans and the catalogue of DB items.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Vellatix.GameServerStub
{
	public class Seed
	{
		public Catalog catalog;
		public PlayerState player;
		public List<PlayerState> players = new();
		public List<ClanState> clans = new();
		public JsonObject shop;
		public RankingSeed ranking;
	}

	public class Catalog
	{
		public Dictionary<string, int> stats = new();
		public Dictionary<string, PartInfo> parts = new();
		public Dictionary<string, ActionInfo> actions = new();
		public Dictionary<string, StatusInfo> statuses = new();
		public Dictionary<string, string> resistances = new();
		public Dictionary<string, CrateInfo> crates = new();
		public Dictionary<string, MasteryInfo> masteries = new();
		public List<string> rarities = new();
		public List<string> qualities = new(), modificators = new();
		public string keys, winstreak, mastery, healthStat, agilityStat;
		public int actionCratePrice;
	}

	public class PartInfo { public string type, stat, action; public int min, max; }
	public class ActionInfo { public string type, damageType, stat, quality, status; public float multiplier; public bool isDefault; public int minMasteryPoints = 1; }
	public class StatusInfo { public string type, damageType; public float multiplier; public int duration; }
	public class CrateInfo { public int price, amount = 1, chance; public List<string> rarities = new(); }
	public class MasteryInfo { public string damageTypeInfo, damageType; public int maxPoints = 20, multiplierPerPoint = 5; }
	public class RankingSeed { public string division; public List<string> divisions = new(); public int durationHours = 168, topPlaces = 5, middlePlaces = 5; public JsonArray topRewards, middleRewards, bottomRewards; }

	public class Part
	{
		public string id, info, rarity, quality;
		public int value, lvl = 1;
		public Dictionary<string, int> res = new();
		public Dictionary<string, double> brms = new();
	}

	public class ProfileAction
	{
		public string info;
		public int amount, lvl = 1, nextLvl = 10, index = -1;
		public float multiplier;
	}

	public class PlayerState
	{
		public string id, name, country = "XX", facebookId = "", location, clanId;
		public List<string> ids = new();
		public bool tutorial, online;
		public int level = 1, exp, nextLevelExp = 100, softCurrency, hardCurrency, mmr = 1000, winsMask, inventoryLimit = 30;
		public List<Part> parts = new(), inventory = new();
		public List<ProfileAction> actions = new();
		public Dictionary<string, int> masteries = new(), order = new();
		public Dictionary<string, double> cur = new();
	}

	public class ClanState
	{
		public string id, name, badgeInfo, countryInfo;
		public int lvl = 1, exp, expToNextLvl = 1000, maxMembers = 50;
		public List<Member> members = new();
		public List<JsonObject> msgs = new(), sysmsgs = new(), brags = new();
		public List<Stored> storage = new();
	}

	public class Member { public string id, name, role = "member"; }
	public class Stored { public string author, date; public Part part; }

	static class J
	{
		public static string Now => Date(DateTime.UtcNow);
		public static string Date(DateTime d) => d.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");

		public static JsonObject Error(int code, string msg) => new() { ["error"] = new JsonObject { ["code"] = code, ["msg"] = msg } };

		public static string Str(JsonObject o, string key) => o[key] is JsonValue v && v.TryGetValue(out string s) ? s : null;

		public static int Int(JsonObject o, string key, int def = 0)
		{
			if(o[key] is not JsonValue v) return def;
			if(v.TryGetValue(out int i)) return i;
			if(v.TryGetValue(out double d)) return (int)d;
			return v.TryGetValue(out string s) && int.TryParse(s, out i) ? i : def;
		}

		public static bool Bool(JsonObject o, string key) => o[key] is JsonValue v && v.TryGetValue(out bool b) && b;

		public static JsonArray Arr<T>(IEnumerable<T> items, Func<T, JsonNode> f) => new(items.Select(f).ToArray());

		public static JsonNode Copy(JsonNode n) => n?.DeepClone();
	}
}
