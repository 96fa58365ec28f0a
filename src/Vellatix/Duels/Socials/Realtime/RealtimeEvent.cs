/*
 * Base realtime message holding a date read from the "date" field, with default(DateTime) passed
 * as the fallback.
 */
using System;
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class RealtimeEvent : IRealtimeEvent, IJsonDecoding
    {
        public DateTime date { get; private set; }

        public virtual void Decode(IDictionary<string, object> data)
        {
            date = data.GetDateTime("date", default(DateTime));
        }
    }
}
