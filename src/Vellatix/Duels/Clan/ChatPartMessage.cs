/*
 * Chat message in which a member shows off a character part, decoded from the nested part object
 * after the common author fields.
 */
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class ChatPartMessage : ChatMessage
    {
        public CharacterPart part { get; private set; }

        public override void Decode(IDictionary<string, object> data)
        {
            base.Decode(data);
            part = data.GetDecoding<CharacterPart>("part");
        }
    }
}
