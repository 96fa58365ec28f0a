/*
 * Exposes the text body of a ChatPlayerMessage to the UI.
 */
namespace Vellatix.Duels
{
    public class ChatPlayerMessageGUIView: ChatMessageGUIView<ChatPlayerMessage>
    {
        public string msg 
        {
            get { return message.msg; }
        }
    }
}
