/*
 * Reward read from JSON, where the "reward" field is decoded as a CharacterPart after the base
 * class stores the type.
 */
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class CharacterPartReward : Reward
    {
        public CharacterPart characterPart { get; private set; }

        public override void Decode(IDictionary<string, object> jsonObject)
        {
            base.Decode(jsonObject);
            this.characterPart = jsonObject.GetDecoding<CharacterPart>("reward");
        }
    }
}
