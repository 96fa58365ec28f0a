/*
 * IsFlag is true when every bit of flag is also set in value; a flag of 0 always matches.
 */
using System;

namespace Vellatix
{
    public static class EnumUtils
    {
        public static bool IsFlag< T >( this T value, T flag ) where T : struct, Enum
        {
            return value.HasFlag( flag );
        }
    }
}
