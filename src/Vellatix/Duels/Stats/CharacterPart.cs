/*
 * One character part instance: a static CharacterPartInfo plus rolled rarity, quality, stat,
 * resistances and battle result modifiers decoded from server JSON. Decoding may swap the info for
 * a configured replacement of the same type. The constructors build a part directly from info,
 * with or without a scene view.
 */
using System.Collections.Generic;
using System.Linq;
using Vellatix.Json;
using UnityEngine;

namespace Vellatix.Duels
{
    public class CharacterPart: IJsonDecoding
    {
        public CharacterPart() {}

        public CharacterPart(CharacterPartInfo info)
        {
            this.info = info;
        }

        public CharacterPart(CharacterPartInfo info, Transform viewParent)
        {
            // info must be assigned before the view is created, because CharacterPartView.Create
            // names its GameObject after part.info.
            this.info = info;
            view = CharacterPartView.Create(viewParent, this);
        }

        public CharacterPartInfo info { get; private set; }
        public RarityInfo rarity { get; private set; }
        public QualityInfo quality { get; private set; }
        public CharacterPartView view { get; private set; }
        public string id { get; private set; }
        public CharacterStatInfo statInfo { get; private set; }
        public int statValue { get; private set; }
        public List<ResistanceAffix> resistances = new List<ResistanceAffix>();
        public List<BattleResultModificator> battleResultModifiers = new List<BattleResultModificator>();
        public StatusInfo battleActionStatusInfo { get; private set; }
        public CharacterAction action { get; private set; }
        public int mpdpoints { get; private set; }
        public int lvl { get; private set; }

        /// <summary>
        /// Implemented explicitly, so Decode can only be called through an IJsonDecoding reference.
        /// </summary>
        void IJsonDecoding.Decode(IDictionary<string, object> data)
        {
            id = data.GetString("__id", string.Empty);
            info = data.GetDBItem<CharacterPartInfo>("info");
            rarity = data.GetDBItem<RarityInfo>("rarity");
            quality = data.GetDBItem<QualityInfo>("quality");

	        // The replacement is looked up by the decoded info's type; rarity and quality keep
	        // their decoded values, while later code sees the replacement info.
	        if (GameDefaults.instance.partsReplacements != null)
	        {
		        var replacement = GameDefaults.instance.partsReplacements.GetReplacementPart(info.type);
		        if (replacement != null)
		        {
			        info = replacement;
		        }
	        }

            // The stat sits in a nested object that holds its own info reference and integer
            // value.
            var statData = data.GetChild<IDictionary<string, object>>("stat");
            statInfo = statData.GetDBItem<CharacterStatInfo>("info");
            statValue = statData.GetInt32("value");
            resistances = data.GetDecodings<ResistanceAffix>("resistances").ToList();
            battleResultModifiers = data.GetDecodings<BattleResultModificator>("brms").ToList();
            mpdpoints = data.GetInt32("mpdpoints");
            // Level defaults to 1 when absent.
            lvl = data.GetInt32("lvl", 1);
            action = new CharacterAction(data.GetDBItem<BattleActionInfo>("action"));
        }

        public int CompareTo(CharacterPart compareTo)
        {
            // Positive when this part's stat is higher; for example, 12 against 9 gives 3, and
            // equal stats give zero.
            return statValue - compareTo.statValue;
        }
    }
}
