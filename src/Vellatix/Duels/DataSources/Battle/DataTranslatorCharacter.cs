/*
 * Wraps the Character read from one bound source and exposes its name, id, country record, stats,
 * resistances and modifiers for binding. The filtered lists keep only entries with a value above
 * zero. All members read through the cached character set by PrepareData.
 */
using Vellatix.Binding;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
    public class DataTranslatorCharacter : DataTranslator
    {
        [SerializeField, PropertyDelegateSettings(typeof(IDataSource), typeof(Character))]
        PropertyDelegate _itemProperty;

        public Character character { get; private set; }

        public string characterName { get { return character.name; } }

        public string facebookId { get { return character.facebookId; } }

        /// <summary>
        /// The country record is looked up in the DB by the character's country key on each read.
        /// </summary>
        public CountryInfo countryInfo { get { return DB.GetItem<CountryInfo>(character.country); } }

        public List<CharacterStat> playerStats { get { return character.stats; } }

        public List<ResistanceAffix> resistances { get { return character.resistances; } }

        /// <summary>
        /// Each read builds a new list that drops resistances whose value is zero or negative.
        /// </summary>
        public List<ResistanceAffix> resistancesLargerZero { get { return resistances.Where(r => r.value > 0).ToList(); } }

        public List<BattleResultModificator> modificators { get { return character.modifiers; } }

        public List<BattleResultModificator> modificatorsFiltered { get { return modificators.Where(m => m.value > 0).ToList();  } }

        protected override System.Collections.Generic.IEnumerable<object> GetDataSources()
        {
            yield return _itemProperty.GetTarget();
        }

        protected override void PrepareData(ref bool changed)
        {
            Character next = PropertyDelegateUtils.Get<Character>(_itemProperty);
            // changed is raised on a new reference, and also on every pass while the cached
            // character is null, even when the next value is null too.
            if (next != character || character == null)
            {
                character = next;
                changed = true;   
            }
        }
    }
}
