/*
 * Builds a mailto link from the address and subject exactly as given; EscapeUrl percent-encodes
 * text, so a space becomes %20.
 */
using System;

namespace Vellatix
{
    public static class EmailUtils
    {
        public static string FormatEmailUrl( string email, string subject )
        {
            return "mailto:" + email + "?subject=" + subject;
        }

        public static string EscapeUrl( string text )
        {
            return Uri.EscapeDataString( text );
        }
    }
}
