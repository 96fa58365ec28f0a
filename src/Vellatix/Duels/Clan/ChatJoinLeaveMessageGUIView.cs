/*
 * Turns a bound ChatJoinLeaveMessage into display values: isJoin mirrors the message flag, and
 * text puts the member's name into a join sentence or a leave sentence.
 */
namespace Vellatix.Duels
{
    public class ChatJoinLeaveMessageGUIView: GUIItemView
    {
        private ChatJoinLeaveMessage message
        {
            get { return GetItem<ChatJoinLeaveMessage>(); }
        }
        
        public bool isJoin 
        {
            get { return message.isJoin; }
        }

        public string text
        {
            get
            {
                if (isJoin)
                    return string.Format("{0} has joined clan", message.name);
                return string.Format("{0} leaved clan, what a dick", message.name);
            }
        }
    }
}
