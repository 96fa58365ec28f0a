/*
 * Decodes the player's own ranking summary from JSON. It reads the group id, name, place, wins and
 * active flag, and looks up the division as a database item. A timer is built from the server time
 * in "_sdt" and the expiry time. Properties are set only here, except expiredTimer, which
 * subclasses may also set.
 */
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class RankBase : IJsonDecoding {
        public string gid {
            get;
            private set;
        }
        public string name {
            get;
            private set;
        }
        public int wins {
            get;
            private set;
        }
        public int place {
            get;
            private set;
        }
        public bool isActive {
            get;
            private set;
        }
        public DivisionInfo division {
            get;
            private set;
        }
        public Timer expiredTimer {
            get;
            protected set;
        }
        void IJsonDecoding.Decode(System.Collections.Generic.IDictionary<string, object> data) {
            gid = data.GetString("gid", string.Empty);
            name = data.GetString("name", string.Empty);
            place = data.GetInt32("place", 0);
            wins = data.GetInt32("wins", 0);
            isActive = data.GetBool("isActive", false);
            division = data.GetDBItem<DivisionInfo>("division");
            expiredTimer = new Timer(data.GetUtcDateTime("_sdt"), data.GetUtcDateTime("expiredAt"));
        }
    }
}
