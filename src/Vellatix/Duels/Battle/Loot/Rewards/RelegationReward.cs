/*
 * Reward that decodes the "reward" field as a DivisionInfo database item after the base class
 * stores the type.
 */
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class RelegationReward : Reward
    {
        public DivisionInfo divisionInfo { get; set; }

        public override void Decode(IDictionary<string, object> jsonObject)
        {
            base.Decode(jsonObject);
            this.divisionInfo = jsonObject.GetDBItem<DivisionInfo>("reward");
        }
    }
}
