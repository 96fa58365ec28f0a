/*
 * Holds a duel character decoded from a JSON-like dictionary: name, country, parts, stats,
 * actions, and resistance and modifier totals summed from the parts. Decode rebuilds every list
 * from the dictionary; Update merges changes into the stored dictionary and decodes again;
 * ReplacePart, ApplyParts and ApplyActions edit the lists in place. Every path that touches parts
 * recomputes stats and affix totals before raising OnChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vellatix.Json;

namespace Vellatix.Duels
{
	public class Character : IJsonDecoding
	{
		public event Action OnChanged;

		/// <summary>
		/// Kept so Update can merge partial changes into it and decode the whole again.
		/// </summary>
		private IDictionary<string, object> _data;

		public string name { get; private set; }
		public string facebookId { get; private set; }
		public string country { get; private set; }
		public List<CharacterPart> parts { get; private set; }
		public List<CharacterStat> stats { get; private set; }
		public List<BattleActionOrderItem> actions { get; private set; }
		public List<ProfileAction> actionsInUse { get; private set; }
		public List<ResistanceAffix> resistances { get; private set; }
		public List<BattleResultModificator> modifiers { get; private set; }

		public CharacterStat health
		{
			// Null when no stat matches the configured health info.
			get { return StatByInfo(Consts.instance.Stats.Health); }
		}

		public Character() { }

		public Character(IDictionary<string, object> data)
		{
			Decode(data);
		}

		public void Decode(IDictionary<string, object> data)
		{
			_data = data ?? new Dictionary<string, object>();
			name = _data.GetString("name", string.Empty);
			facebookId = _data.GetString("facebookId", string.Empty);
			country = _data.GetString("country", "XX");
			parts = _data.GetDecodings<CharacterPart>("parts").ToList();
			// A missing stats key yields an empty list rather than null.
			stats = _data.GetArray<IDictionary<string, object>>("stats", new IDictionary<string, object>[0])
				.Select(s => new CharacterStat(this, s)).ToList();
			actions = _data.GetDecodings<BattleActionOrderItem>("actions").ToList();
			actionsInUse = _data.GetDecodings<ProfileAction>("actionsInUse").ToList();
			// Affixes are summed from parts, so this must run after parts are set.
			UpdateAffixes();
		}

		public CharacterPart PartByType(CharacterPartTypeInfo type)
		{
			return parts.FirstOrDefault(p => p.info.type == type);
		}

		public CharacterStat StatByInfo(CharacterStatInfo info)
		{
			return stats.FirstOrDefault(s => s.info == info);
		}

		public void ReplacePart(CharacterPart part)
		{
			// Drops every part of the same type first, so adding through this path never leaves
			// two parts of one type.
			parts.RemoveAll(p => p.info.type == part.info.type);
			parts.Add(part);
			OnPartsChanged();
		}

		public void ApplyParts(IDictionary<string, object> json)
		{
			// Each incoming part replaces existing parts of its type, other types stay, and change
			// is signalled once after the whole batch.
			foreach (var part in json.GetDecodings<CharacterPart>("parts"))
			{
				parts.RemoveAll(p => p.info.type == part.info.type);
				parts.Add(part);
			}
			OnPartsChanged();
		}

		public void ApplyActions(IDictionary<string, object> json)
		{
			// Replaces the whole action list; stats and affixes are not recomputed here.
			actions = json.GetDecodings<BattleActionOrderItem>("actions").ToList();
			FireOnChanged();
		}

		public void Update(IDictionary<string, object> changes)
		{
			// parts and actions changed since the last Decode are kept unless the changes carry them
			var currentParts = parts;
			// Example: if ReplacePart swapped in a part after the last Decode and changes carries
			// only a name, Decode rebuilds parts without it, and the kept list below restores it.
			var currentActions = actions;
			foreach (var pair in changes)
			{
				// Keys in changes overwrite or add to the stored data; keys absent from changes
				// keep their old values.
				_data.AddOrSet(pair.Key, pair.Value);
			}
			Decode(_data);
			if (!changes.ContainsKey("parts")) parts = currentParts;
			if (!changes.ContainsKey("actions")) actions = currentActions;
			// Runs on every Update, so stats and affixes are recomputed and OnChanged fires even
			// when only the name changed.
			OnPartsChanged();
		}

		/// <summary>
		/// Decode alone never raises OnChanged, so construction and direct Decode calls are silent.
		/// </summary>
		public void FireOnChanged()
		{
			CommonUtils.SafeInvoke(OnChanged);
		}

		private void OnPartsChanged()
		{
			stats.ForEach(s => s.Update());
			UpdateAffixes();
			FireOnChanged();
		}

		private void UpdateAffixes()
		{
			// One entry per resistance affix type in the database, even when its total is zero;
			// e.g. parts carrying fire resistance 5 and 10 give a fire entry of 15.
			resistances = DB.GetItems<ResistanceAffixInfo>().Select(i => new Dictionary<string, object> {
				{ "info", i.name },
				{ "value", parts.Sum(p => p.resistances.Where(r => r.info == i).Sum(r => r.value)) }
			}.CreateDecoding<ResistanceAffix>()).ToList();
			// Totals are divided by 100f, so part values 25 and 15 give a modifier of 0.4.
			modifiers = DB.GetItems<BattleResultModificatorInfo>().Select(i => new Dictionary<string, object> {
				{ "info", i.name },
				{ "value", parts.Sum(p => p.battleResultModifiers.Where(m => m.info == i).Sum(m => m.value)) / 100f }
			}.CreateDecoding<BattleResultModificator>()).ToList();
		}
	}
}
