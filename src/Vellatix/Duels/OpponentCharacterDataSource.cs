/*
 * Character source bound to the opponent of Fight.instance. The getter always reads the fight's
 * opponent, and the setter ignores its value and stores that opponent through the base, which
 * raises a notification.
 */
using Vellatix.Binding;
using Vellatix.UI;
using UnityEngine;

namespace Vellatix.Duels
{
public class OpponentCharacterDataSource : CharacterDataSource
{
    public override Character character
    {
        get
        {
            return Fight.instance.opponentCharacter;
        }
        set
        {
            base.character = Fight.instance.opponentCharacter;
        }
    }

    public override bool sourceEnabled
    {
        get
        {
            return Fight.instance != null && Fight.instance.opponentCharacter != null;
        }
    }
}
}
