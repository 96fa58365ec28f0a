/*
 * Reuses the part detail view for a clan part by unwrapping the bound ClanCharacterPart and
 * returning its inner part.
 */
using Vellatix.Json;

namespace Vellatix.Duels
{
public class ClanCharacterPartDetailGUIView : CharacterPartDetailGUIView
{
    public ClanCharacterPart clanPart
    {
        get
        {
            return GetItem<ClanCharacterPart>();
        }
    }

    public override CharacterPart part
    {
        get
        {
            return clanPart.part;
        }
    }
}
}
