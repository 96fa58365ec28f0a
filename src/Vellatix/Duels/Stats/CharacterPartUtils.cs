/*
 * Helpers on character parts: equipment is checked by id against the app profile's character
 * parts, and newness is answered by local profile data.
 */
using System.Linq;

namespace Vellatix.Duels
{
    public static class CharacterPartUtils
    {
        public static bool IsEquipped(this CharacterPart part)
        {
            return App.instance.profile.character.parts.Any(p => p.id.Equals(part.id));
        }

        public static bool IsNew(CharacterPart part)
        {
            return Singleton<ProfileLocalData>.instance.IsNew(part);
        }
    }
}
