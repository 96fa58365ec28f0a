/*
 * Bit flags for showing and hiding; combined values such as ForceImmediate set several flags at
 * once.
 */
using System;

namespace Vellatix
{
    [Flags]
    public enum ShowOptions
    {
        None = 0,
        ShowImmediate = 1,
        HideImmediate = 2,
        Immediate = ShowImmediate | HideImmediate,
        Force = 4,
        ForceHideImmediate = Force | HideImmediate,
        ForceImmediate = Force | Immediate
    }
}
