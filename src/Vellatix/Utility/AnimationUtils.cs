/*
 * Seeks an animation state by a fraction of its length: 0.5 on a 2-second clip sets time to 1. The
 * clip overload looks the state up by name and does nothing when it is absent.
 */
using UnityEngine;

namespace Vellatix
{
    public static class AnimationUtils
    {
        public static void SetClipProgress( this Animation animation, AnimationState state, float percent )
        {
            state.time = percent * state.length;
        }

        public static void SetClipProgress( this Animation animation, AnimationClip clip, float percent )
        {
            var state = animation[ clip.name ];
            if ( state != null )
            {
                animation.SetClipProgress( state, percent );
            }
        }
    }
}
