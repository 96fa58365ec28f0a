/*
 * Fight action info of the strike kind, adding nothing to its base.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class AnimationFightStrikeInfo : AnimationFightActionInfo
    {
    }
}
