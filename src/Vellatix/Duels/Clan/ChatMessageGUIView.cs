/*
 * Generic view base for chat messages with an author: T narrows GetItem to the concrete message
 * type, and derived views add their own fields.
 */
namespace Vellatix.Duels
{
    public class ChatMessageGUIView<T> : GUIItemView where T: ChatMessage
    {
        protected T message
        {
            get { return GetItem<T>(); }
        }

        public string author
        {
            get{ return message.author; }
        }

        public string role
        {
            get{ return message.role; }
        }

        public bool isPlayer
        {
            get{ return message.isPlayer; }
        }

        public string avatarUrl
        {
            // The avatar URL is requested from ImagesLoader with the author's id as the key.
            get { return Singleton<ImagesLoader>.instance.GetRandomUrl(message.id); }
        }
    }
}
