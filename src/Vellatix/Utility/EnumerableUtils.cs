/*
 * Sums vectors, excludes single items, filters nulls, finds indexes and converts between
 * collections. Except, SelectNotNull and SelectOfType are lazy LINQ wrappers; the other methods
 * enumerate the source immediately.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix
{
    // The project's own extensions beside System.Linq.
    public static class EnumerableUtils
    {
        public static Vector3 Sum< T >( this IEnumerable< T > source, Func< T, Vector3 > selector )
        {
            // An empty source sums to Vector3.zero.
            var sum = Vector3.zero;
            foreach ( var item in source )
            {
                sum += selector( item );
            }

            return sum;
        }

        public static IEnumerable< T > Except< T >( this IEnumerable< T > source, T item )
        {
            // Removes every element equal to item, not only the first one.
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
            // OrderBy is stable, so elements with equal keys keep their source order.
            return Enumerable.ToArray( Enumerable.OrderBy( source, key ) );
        }

        public static int FirstIndexOf< T >( this IEnumerable< T > source, T item )
        {
            // Indexes are zero-based, and -1 means no element equals item.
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
            // Items are copied before Clear, so a query over the list itself, such as
            // list.SetItems(list.Where(x => x > 0)), still reads the old contents.
            var newItems = Enumerable.ToArray( items );
            list.Clear();
            list.AddRange( newItems );
        }
    }
}
