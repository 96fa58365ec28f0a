/*
 * Plain text chat message: the common author fields are decoded first, then the body from the msg
 * key.
 */
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class ChatPlayerMessage : ChatMessage
    {
        public string msg { get; private set; }

        public override void Decode(IDictionary<string, object> data)
        {
            base.Decode(data);
            msg = data.GetString("msg");
        }
    }
}
