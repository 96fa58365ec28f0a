/*
 * Decodes a ranking group from JSON: id, division, creation and expiry times, a timer toward
 * expiry, and the member list. The member list is sorted and linked back to the group.
 */
using Vellatix.Json;
using System;
using System.Collections.Generic;

namespace Vellatix.Duels {
    public class RankingGroupBase : IJsonDecoding {
        public string id {
            get;
            protected set;
        }
        public DivisionInfo divisionInfo {
            get;
            protected set;
        }
        public Timer expiredTimer {
            get;
            protected set;
        }
        public List<Rank> members {
            get;
            protected set;
        }
		public int winsMask {
			get;
			protected set;
		}

        protected DateTime createdAt;
        protected DateTime expiredAt;
        protected DateTime serverDateTime;

        public RankingGroupBase() {}

        public virtual void Decode(IDictionary<string, object> data) {
            serverDateTime = data.GetDateTime("_sdt");
            id = data.GetString("_id", string.Empty);
            divisionInfo = data.GetDBItem<DivisionInfo>("division");
            createdAt = data.GetUtcDateTime("createdAt");
            expiredAt = data.GetUtcDateTime("expiredAt");
            expiredTimer = new Timer(serverDateTime, expiredAt);
            members = new List<Rank>();
            members.SetItems(JsonCodingUtils.GetDecodings<Rank>(data, "members"));
            // Sorting uses Rank's comparison, most wins first, so list order defines each member's
            // place.
            members.Sort();
            // Each member needs this back-reference before its place or hasPoint can be read.
            members.ForEach(delegate (Rank rank) {
                rank.SetGroup(this);
            });
        }
    }
}
