/*
 * String helpers for logging: bracketed lists, signed deltas, a reflection dump of public fields,
 * and PrintQuery, which builds its text only when ToString is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Vellatix
{
    public static class PrintUtils
    {
        /// <summary>
        /// The delegate runs on each ToString call, so work is done only if the text is actually
        /// formatted, and it is redone every time.
        /// </summary>
        public class PrintQuery
        {
            private readonly Func< string > _query;

            public PrintQuery( Func< string > query )
            {
                _query = query;
            }

            public override string ToString()
            {
                return _query();
            }
        }

        public static string PrintAll< T >( this IEnumerable< T > items )
        {
            // string.Join calls ToString on each item and writes null items as empty text; {1, 2}
            // gives "[1, 2]".
            return "[" + string.Join( ", ", items ) + "]";
        }

        public static string PrintAll< T, TResult >( this IEnumerable< T > items, Func< T, TResult > select )
        {
            return items.Select( select ).PrintAll();
        }

        public static string FormatDelta( this int value )
        {
            // 3 gives "+3", while 0 gives "0" and -2 gives "-2" without a plus sign.
            return value > 0 ? "+" + value : value.ToString();
        }

        public static string PrettyPrint( object obj )
        {
            if ( obj == null )
            {
                return "null";
            }

            // Only public instance fields are listed; properties and non-public fields are left
            // out.
            var fields = obj.GetType().GetFields( BindingFlags.Public | BindingFlags.Instance );
            return obj.GetType().Name + " { " + string.Join( ", ", fields.Select( f => f.Name + " = " + f.GetValue( obj ) ) ) + " }";
        }
    }
}
