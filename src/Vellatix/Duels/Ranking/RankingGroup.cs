/*
 * Extends the decoded ranking group with a group-wide wins mask and three reward tiers. Each tier
 * is a list of rewards plus the number of places it covers.
 */
using System.Linq;
namespace Vellatix.Duels
{
    using System.Collections;
    using System.Collections.Generic;
    using Vellatix.Json;

    public class RankingGroup : RankingGroupBase
    {

        public ushort newMembersMask
        {
            get;
            private set;
        }

        public int topRewardPlaces {
            get;
            private set;
        }

        public int middleRewardPlaces {
            get;
            private set;
        }

        public int bottomRewardPlaces {
            get;
            private set;
        }

        public List<Reward> topRewards {
            get;
            private set;
        }

        public List<Reward> middleRewards {
            get;
            private set;
        }

        public List<Reward> bottomRewards {
            get;
            private set;
        }

        public override void Decode(IDictionary<string, object> data)
        {
            // Base decoding runs first, so members are already sorted and linked to this group.
            base.Decode(data);
            // Rank.hasPoint reads this mask through its group reference.
            winsMask = data.GetInt32("winsMask", 0);
            topRewards = Reward.GetRewardDecodings(data, "topRewards").ToList();
            middleRewards = Reward.GetRewardDecodings(data, "middleRewards").ToList();
            bottomRewards = Reward.GetRewardDecodings(data, "bottomRewards").ToList();
            topRewardPlaces = data.GetInt32("topRewardPlaces", 0);
            middleRewardPlaces = data.GetInt32("middleRewardPlaces", 0);
            // The bottom tier takes what remains of 16 places: with 5 top and 5 middle places, 6
            // remain.
            bottomRewardPlaces = 16 - topRewardPlaces - middleRewardPlaces;
        }
    }
}
