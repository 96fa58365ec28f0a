/*
 * Holds a clan's summary decoded from a JSON-style dictionary: its id and name, badge and country
 * entries, member counts and experience progress. Decode fills every property, and subclasses such
 * as Clan call it before they read their own keys.
 */
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class BaseClan : IJsonDecoding
    {
        public string id { get; private set; }
        public string name { get; private set; }
        public IconInfo badgeInfo { get; private set; }
        public CountryInfo countryInfo { get; private set; }
        public int currentMembers { get; private set; }
        public int maxMembers { get; private set; }
        public int exp { get; private set; }
        public int lvl { get; private set; }
        public int expToNextLvl { get; private set; }

        public virtual void Decode(IDictionary<string, object> data)
        {
            id = data.GetString("_id");
            name = data.GetString("name");
            badgeInfo = data.GetDBItem<IconInfo>("badgeInfo");
            countryInfo = data.GetDBItem<CountryInfo>("countryInfo");
            
            currentMembers = data.GetInt32("currentMembers");
            // When the data has no maxMembers entry, capacity falls back to 50; the other counters
            // are read without an explicit default.
            maxMembers = data.GetInt32("maxMembers", 50);
            exp = data.GetInt32("exp");
            lvl = data.GetInt32("lvl");
            expToNextLvl = data.GetInt32("expToNextLvl");
        }
    }
}
