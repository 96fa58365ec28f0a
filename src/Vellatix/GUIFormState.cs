/*
 * Form visibility states as distinct bits, so several can be tested in one mask.
 */
using System;

namespace Vellatix
{
    [Flags]
    public enum GUIFormState
    {
        Hided = 1,
        Showing = 2,
        Showed = 4,
        Hiding = 8
    }
}
