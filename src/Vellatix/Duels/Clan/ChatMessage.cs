/*
 * Base for chat events that have an author: after the RealtimeEvent fields it decodes the author's
 * id, display name and role.
 */
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class ChatMessage : RealtimeEvent
    {
        public string id { get; private set; }
        public string author { get; private set; }
        public string role { get; private set; }

        /// <summary>
        /// True when the message id equals the current profile id, so the id identifies the author;
        /// it is checked on each read and needs a loaded profile.
        /// </summary>
        public bool isPlayer
        {
            get { return Singleton<App>.instance.profile.id == id; }
        }

        public override void Decode(IDictionary<string, object> data)
        {
            base.Decode(data);
            id = data.GetString("id");
            author = data.GetString("author");
            role = data.GetString("role");
        }
    }
}
