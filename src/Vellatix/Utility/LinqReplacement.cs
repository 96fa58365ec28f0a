using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix
{
    // LINQ-like extensions for the files without System.Linq. The unused optional parameter lets System.Linq win
    // where both are imported in one scope (no ambiguity); inside namespace Vellatix these are found first.
    public static class LinqReplacement
    {
        public static IEnumerable< T > Where< T >( this IEnumerable< T > source, Func< T, bool > predicate, int _ = 0 )
        {
            return Enumerable.Where( source, predicate );
        }

        public static IEnumerable< T > Where< T >( this IEnumerable< T > source, Func< T, int, bool > predicate, int _ = 0 )
        {
            return Enumerable.Where( source, predicate );
        }

        public static IEnumerable< TResult > Select< T, TResult >( this IEnumerable< T > source, Func< T, TResult > selector, int _ = 0 )
        {
            return Enumerable.Select( source, selector );
        }

        public static IEnumerable< TResult > Cast< TResult >( this IEnumerable source, int _ = 0 )
        {
            return Enumerable.Cast< TResult >( source );
        }

        public static T[] ToArray< T >( this IEnumerable< T > source, int _ = 0 )
        {
            return Enumerable.ToArray( source );
        }

        public static List< T > ToList< T >( this IEnumerable< T > source, int _ = 0 )
        {
            return Enumerable.ToList( source );
        }

        public static Dictionary< TKey, TValue > ToDictionary< T, TKey, TValue >( this IEnumerable< T > source, Func< T, TKey > key, Func< T, TValue > value, int _ = 0 )
        {
            return Enumerable.ToDictionary( source, key, value );
        }

        public static T First< T >( this IEnumerable< T > source, int _ = 0 )
        {
            return Enumerable.First( source );
        }

        public static T FirstOrDefault< T >( this IEnumerable< T > source, int _ = 0 )
        {
            return Enumerable.FirstOrDefault( source );
        }

        public static T FirstOrDefault< T >( this IEnumerable< T > source, Func< T, bool > predicate, int _ = 0 )
        {
            return Enumerable.FirstOrDefault( source, predicate );
        }

        public static T Last< T >( this IEnumerable< T > source, int _ = 0 )
        {
            return Enumerable.Last( source );
        }

        public static T LastOrDefault< T >( this IEnumerable< T > source, int _ = 0 )
        {
            return Enumerable.LastOrDefault( source );
        }

        public static T ElementAtOrDefault< T >( this IEnumerable< T > source, int index, int _ = 0 )
        {
            return Enumerable.ElementAtOrDefault( source, index );
        }

        public static bool Any< T >( this IEnumerable< T > source, int _ = 0 )
        {
            return Enumerable.Any( source );
        }

        public static bool Any< T >( this IEnumerable< T > source, Func< T, bool > predicate, int _ = 0 )
        {
            return Enumerable.Any( source, predicate );
        }

        public static bool All< T >( this IEnumerable< T > source, Func< T, bool > predicate, int _ = 0 )
        {
            return Enumerable.All( source, predicate );
        }

        public static bool Contains< T >( this IEnumerable< T > source, T item, int _ = 0 )
        {
            return Enumerable.Contains( source, item );
        }

        public static int Count< T >( this IEnumerable< T > source, int _ = 0 )
        {
            return Enumerable.Count( source );
        }

        public static int Sum< T >( this IEnumerable< T > source, Func< T, int > selector, int _ = 0 )
        {
            return Enumerable.Sum( source, selector );
        }

        public static float Sum< T >( this IEnumerable< T > source, Func< T, float > selector, int _ = 0 )
        {
            return Enumerable.Sum( source, selector );
        }

        public static Vector3 Sum< T >( this IEnumerable< T > source, Func< T, Vector3 > selector )
        {
            var sum = Vector3.zero;
            foreach ( var item in source )
            {
                sum += selector( item );
            }

            return sum;
        }

        public static float Min< T >( this IEnumerable< T > source, Func< T, float > selector, int _ = 0 )
        {
            return Enumerable.Min( source, selector );
        }

        public static int Max< T >( this IEnumerable< T > source, Func< T, int > selector, int _ = 0 )
        {
            return Enumerable.Max( source, selector );
        }

        public static float Max< T >( this IEnumerable< T > source, Func< T, float > selector, int _ = 0 )
        {
            return Enumerable.Max( source, selector );
        }

        public static int Max( this IEnumerable< int > source, int _ = 0 )
        {
            return Enumerable.Max( source );
        }

        public static IEnumerable< T > Except< T >( this IEnumerable< T > source, T item )
        {
            return Enumerable.Where( source, i => !EqualityComparer< T >.Default.Equals( i, item ) );
        }

        public static IEnumerable< T > SelectNotNull< T >( this IEnumerable< T > source ) where T : class
        {
            return Enumerable.Where( source, ObjectUtils.IsAlive );
        }

        public static IEnumerable< TResult > SelectNotNull< T, TResult >( this IEnumerable< T > source, Func< T, TResult > selector ) where TResult : class
        {
            return Enumerable.Select( source, selector ).SelectNotNull();
        }

        public static IEnumerable< TResult > SelectOfType< TResult >( this IEnumerable source )
        {
            return Enumerable.OfType< TResult >( source );
        }

        public static T[] ToArraySorted< T, TKey >( this IEnumerable< T > source, Func< T, TKey > key )
        {
            return Enumerable.ToArray( Enumerable.OrderBy( source, key ) );
        }

        public static int FirstIndexOf< T >( this IEnumerable< T > source, T item )
        {
            var index = 0;
            foreach ( var i in source )
            {
                if ( EqualityComparer< T >.Default.Equals( i, item ) )
                {
                    return index;
                }

                index++;
            }

            return -1;
        }

        public static Queue< T > ToQueue< T >( this IEnumerable< T > source )
        {
            return new Queue< T >( source );
        }

        public static void SetItems< T >( this List< T > list, IEnumerable< T > items )
        {
            var newItems = Enumerable.ToArray( items );
            list.Clear();
            list.AddRange( newItems );
        }
    }
}
