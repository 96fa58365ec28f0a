/*
 * Exposes the bragged part of a ChatPartMessage and, through it, the part's static info.
 */
namespace Vellatix.Duels
{
    public class ChatPartMessageGUIView : ChatMessageGUIView<ChatPartMessage>
    {
        public CharacterPart part 
        { 
            get { return message.part; }
        }

        public CharacterPartInfo info
        {
            get { return part.info; }
        }
    }
}
