using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Vellatix
{
    public static class StringUtils
    {
        public static string Fmt( this string pattern, object arg )
        {
            return string.Format( pattern, arg );
        }

        public static string Fmt( this string pattern, params object[] args )
        {
            return string.Format( pattern, args );
        }

        public static bool IsNullOrEmpty( this string s )
        {
            return string.IsNullOrEmpty( s );
        }

        /// <summary>
        /// Compares the trimmed length against the threshold: with notWhiteSpaceMinLength 3, " ab "
        /// counts as whitespace because "ab" has length 2.
        /// </summary>
        public static bool IsNullOrWhiteSpace( this string value, int notWhiteSpaceMinLength = 1 )
        {
            return string.IsNullOrEmpty( value ) || value.Trim().Length < notWhiteSpaceMinLength;
        }

        public static string DecodeEncodedNonAsciiCharacters( this string value )
        {
            return Regex.Replace( value, @"\\u(?<Value>[a-fA-F0-9]{4})", m => ( ( char )int.Parse( m.Groups[ "Value" ].Value, NumberStyles.HexNumber ) ).ToString() );
        }

        /// <summary>
        /// Null or empty s never matches, while an empty mask matches any non-empty s.
        /// </summary>
        public static bool ContainsMask( this string s, string mask )
        {
            return !string.IsNullOrEmpty( s ) && ( string.IsNullOrEmpty( mask ) || s.IndexOf( mask, StringComparison.OrdinalIgnoreCase ) >= 0 );
        }
    }
}
