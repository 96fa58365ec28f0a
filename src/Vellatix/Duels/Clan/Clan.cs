/*
 * Full clan state decoded from server data. It extends the BaseClan summary with the member list,
 * player chat, join and leave notices, part brags, shared part storage and an online count. Each
 * list is rebuilt from its own key on every Decode and replaces the earlier list.
 */
using System.Collections.Generic;
using System.Linq;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class Clan: BaseClan
    {
        /// <summary>
        /// Unlike the other properties, this one has a public setter, so the online count can be
        /// changed after decoding.
        /// </summary>
        public int membersOnline { get; set; }

        public List<ClanMember> members { get; private set; }
        public List<ChatPlayerMessage> messages { get; private set; }
        public List<ChatJoinLeaveMessage> systemMessages { get; private set; }
        
        // player brags
        public List<ChatPartMessage> partMessages { get; private set; }
        public List<ClanCharacterPart> storage { get; private set; }

        public override void Decode(IDictionary<string, object> data)
        {
            base.Decode(data);
            members = data.GetDecodings<ClanMember>("members").ToList();
            messages = data.GetDecodings<ChatPlayerMessage>("msgs").ToList();
            systemMessages = data.GetDecodings<ChatJoinLeaveMessage>("sysmsgs").ToList();

            partMessages = data.GetDecodings<ChatPartMessage>("brags").ToList();
            storage = data.GetDecodings<ClanCharacterPart>("storage").ToList();

            membersOnline = data.GetInt32("membersOnline");
        }
    }
}
