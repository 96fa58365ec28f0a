/*
 * Checks model classes built from server JSON: a character's stats and parts, a timed currency, a
 * server-clock timer, battle-log re-encoding and an animation lookup. Inputs take the first items
 * the game database DB holds rather than fixed names, so the tests do not depend on particular
 * content. Expected stat values are the base stat plus the stat of the equipped part.
 */
using System;
using System.Linq;
using System.Reflection;
using Vellatix;
using Vellatix.Duels;
using Vellatix.Json;
using Xunit;

namespace Duels.Tests
{
    public class ModelTests
    {
        // a part as the game server sends it
        static string Part(string id, CharacterPartInfo info, CharacterStatInfo stat, int value, BattleActionInfo action)
        {
            // Builds a level-3 part with one stat of the given value, using the first rarity and
            // quality in DB and empty resistances and brms.
            return "{\"__id\":\"" + id + "\",\"info\":\"" + info.name + "\",\"rarity\":\"" + DB.GetItems<RarityInfo>().First().name
                + "\",\"quality\":\"" + DB.GetItems<QualityInfo>().First().name + "\",\"lvl\":3,\"stat\":{\"info\":\"" + stat.name
                + "\",\"value\":" + value + "},\"resistances\":[],\"brms\":[],\"action\":\"" + action.name + "\"}";
        }

        [Fact]
        public void CharacterDecodesAndChangesParts()
        {
            var stat = DB.GetItems<CharacterStatInfo>().First();
            var action = DB.GetItems<BattleActionInfo>().First();
            // Takes the part infos of the first type that has at least two, so a part can be
            // swapped within one slot.
            var infos = DB.GetItems<CharacterPartInfo>().GroupBy(p => p.type).First(g => g.Count() > 1).ToArray();
            var character = new Character(Hash.FromString("{\"name\":\"Hero\",\"stats\":[{\"info\":\"" + stat.name
                + "\",\"value\":10}],\"parts\":[" + Part("p1", infos[0], stat, 5, action) + "],\"actions\":[{\"info\":\""
                + action.name + "\",\"index\":0,\"partInfo\":\"" + infos[0].type.name + "\"}]}"));
            int changed = 0;
            character.OnChanged += () => changed++;

            Assert.Equal("Hero", character.name);
            Assert.Equal("XX", character.country);
            // 15 is the base 10 plus 5 from part p1.
            Assert.Equal(15, character.StatByInfo(stat).value);
            Assert.Equal(infos[0].type, character.actions.Single().partType);
            Assert.Equal(action.multiplier, character.PartByType(infos[0].type).action.multiplier);

            // ApplyParts replaces the parts list, so p2 of the same type replaces p1.
            character.ApplyParts(Hash.FromString("{\"parts\":[" + Part("p2", infos[1], stat, 7, action) + "]}"));
            Assert.Equal("p2", character.parts.Single().id);
            // 17 is the base 10 plus 7 from p2.
            Assert.Equal(17, character.StatByInfo(stat).value);

            character.ReplacePart(Hash.FromString(Part("p3", infos[0], stat, 1, action)).CreateDecoding<CharacterPart>());
            Assert.Equal(infos[0], character.PartByType(infos[0].type).info);
            // 11 is the base 10 plus 1 from p3, which has taken p2's slot.
            Assert.Equal(11, character.StatByInfo(stat).value);
            // ApplyParts and ReplacePart must each raise OnChanged exactly once.
            Assert.Equal(2, changed);

            // a rename's changes keep the part replaced above
            character.Update(Hash.FromString("{\"name\":\"Ann\"}"));
            Assert.Equal("Ann", character.name);
            Assert.Equal("p3", character.PartByType(infos[0].type).id);
            Assert.Equal(11, character.StatByInfo(stat).value);
        }

        [Fact]
        public void TimedCurrencyUpdateIsSeenWholeByItsListeners()
        {
            var keys = new TimedCurrencyInfo { name = "Keys" };
            int max = 0, left = 0;
            // The listener reads both values inside OnUpdate, so both must already be set when the
            // event fires.
            keys.OnUpdate += () => { max = keys.maxValue; left = keys.timeLeft; };
            keys.UpdateValues(Hash.FromString("{\"Keys@Value\":3,\"Keys@Max\":12,\"Keys@ReplenishRate\":60}"));
            Assert.Equal(12, max);
            // A replenish rate of 60 gives up to 60 s left; the lower bound of 55 allows for time
            // passing while the test runs.
            Assert.InRange(left, 55, 60);
        }

        [Fact]
        public void TimerCountsFromTheServersClock()
        {
            // the server's clock is 100 s ahead of the device's; its expiry is 900 s from the server's now
            var timer = new Timer(DateTime.UtcNow.AddSeconds(100), DateTime.UtcNow.AddSeconds(1000));
            // 1000 − 100 = 900 s; the range down to 898 allows for time passing between the two
            // UtcNow reads and the check.
            Assert.InRange(timer.secondsLeft, 898, 900);
        }

        // a battle log entry encoded again as the game read it: its value and damage source kept, a missing damage or damage source left out
        [Fact]
        public void BattleActionEncodesWhatItDecoded()
        {
            var action = Hash.FromString("{\"info\":\"PoisonStab\",\"value\":34,\"isPlayer\":false,\"dmgSource\":\"Poison\",\"damage\":{\"type\":\"Poison\",\"target\":\"Player\",\"value\":-34,\"result\":\"Success\"},\"statuses\":[]}").CreateDecoding<BattleAction>();
            var data = new Hash();
            action.Encode(data);
            var again = data.CreateDecoding<BattleAction>();
            Assert.Equal(34, again.value);
            // The top-level dmgSource string decodes to the Poison enum value and survives
            // re-encoding.
            Assert.Equal(DamageType.Poison, again.dmgSource);
            Assert.Equal(-34, again.damage.value);
            Assert.Null(again.damage.source);

            // A heal with no damage key decodes with no damage, and encoding must not invent one.
            var heal = Hash.FromString("{\"info\":\"Heal\",\"value\":20,\"isPlayer\":true,\"statuses\":[]}").CreateDecoding<BattleAction>();
            data = new Hash();
            heal.Encode(data);
            Assert.Null(data.CreateDecoding<BattleAction>().damage);
        }

        // an animation set without an entry for an action type has no animation for it
        [Fact]
        public void AnimationSetWithoutAnEntryHasNoAnimation()
        {
            // Created through the non-public constructor, with _actions set to an empty array by
            // reflection, so the set has no entries at all.
            var set = (AnimationsSetInfo)System.Activator.CreateInstance(typeof(AnimationsSetInfo), true);
            typeof(AnimationsSetInfo).GetField("_actions", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(set, new AnimationsSetInfo.Action[0]);
            Assert.Null(set.idleFight);
        }
    }
}
