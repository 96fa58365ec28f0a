/*
 * Decodes a realtime chat event saying that a member joined or left the clan, with the member's id
 * and name and a join flag read after the base event fields.
 */
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class ChatJoinLeaveMessage : RealtimeEvent
    {
        public string id { get; private set; }
        public string name { get; private set; }
        public bool isJoin { get; private set; }

        public override void Decode(IDictionary<string, object> data)
        {
            base.Decode(data);
            id = data.GetString("id");
            name = data.GetString("name");
            isJoin = data.GetBool("join");
        }
    }
}
