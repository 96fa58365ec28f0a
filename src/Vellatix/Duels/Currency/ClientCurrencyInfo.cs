/*
 * Limited currency that also tracks the progress values next, level and now. They are refreshed
 * from JSON and announced through a static Updated event shared by every instance.
 */
using System;
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class ClientCurrencyInfo : LimitedCurrencyInfo
    {
        public static event Action<ClientCurrencyInfo> Updated;

        public int next
        {
            get;
            private set;
        }

        public int level {
            get;
            private set;
        }

        public int now {
            get;
            private set;
        }

        public int value
        {
            get { return _value; }
            set { _value = value; }
        }

        public void AddNow(int newNow)
        {
            // Adds to the current amount rather than replacing it: now 30 plus 20 gives 50.
            now += newNow;
            CommonUtils.SafeInvoke(Updated, this);
        }

        public override void UpdateValues(IDictionary<string, object> json)
        {
            base.UpdateValues(json);

            // Keys are prefixed with the currency name, for example "gold@Next"; a missing key
            // keeps the current value.
            next = json.GetInt32(name + "@Next", next);
            level = json.GetInt32(name + "@Level", level);
            now = json.GetInt32(name + "@Now", now);

            CommonUtils.SafeInvoke(Updated, this);
        }
    }
}
