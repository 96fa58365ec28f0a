/*
 * Small extensions for arrays, lists and dictionaries: random picks, in-place and copying sorts,
 * first-wins dictionary building, projection into arrays, and min or max by a float key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;

namespace Vellatix
{
    public static class ArrayUtils
    {
        public static T[] EmptyArray< T >()
        {
            return Array.Empty< T >();
        }

        public static void ForEach< T >( this IEnumerable< T > source, Action< T > action )
        {
            foreach ( var item in source )
            {
                action( item );
            }
        }

        public static T RandomItem< T >( this IEnumerable< T > source )
        {
            // Non-list sources are copied into an array. Random.Range with int bounds excludes the
            // upper bound, so the index runs from 0 to Count - 1; an empty source gives
            // default(T).
            var list = source as IList< T > ?? Enumerable.ToArray( source );
            return list.Count > 0 ? list[ Random.Range( 0, list.Count ) ] : default( T );
        }

        public static void AddOrSet< TKey, TValue >( this IDictionary< TKey, TValue > dictionary, TKey key, TValue value )
        {
            dictionary[ key ] = value;
        }

        public static TValue GetValue< TKey, TValue >( this IDictionary< TKey, TValue > dictionary, TKey key, TValue defaultValue = default( TValue ) )
        {
            TValue value;
            return dictionary.TryGetValue( key, out value ) ? value : defaultValue;
        }

        public static void Sort< T, TKey >( this IList< T > list, Func< T, TKey > key )
        {
            // OrderBy is stable and is fully buffered before any write, so the list is never read
            // while it is being overwritten.
            var sorted = Enumerable.ToArray( Enumerable.OrderBy( list, key ) );
            for ( var i = 0; i < sorted.Length; i++ )
            {
                list[ i ] = sorted[ i ];
            }
        }

        public static List< T > ToListSorted< T, TKey >( this IEnumerable< T > source, Func< T, TKey > key )
        {
            return Enumerable.ToList( Enumerable.OrderBy( source, key ) );
        }

        public static Dictionary< TKey, T > ToUniqueDictionary< T, TKey >( this IEnumerable< T > source, Func< T, TKey > key )
        {
            return source.ToUniqueDictionary( key, i => i );
        }

        public static Dictionary< TKey, TValue > ToUniqueDictionary< T, TKey, TValue >( this IEnumerable< T > source, Func< T, TKey > key, Func< T, TValue > value )
        {
            var dictionary = new Dictionary< TKey, TValue >();
            foreach ( var item in source )
            {
                // TryAdd keeps the first item for each key: keys a, b, a give two entries, with
                // the first a kept. A null key throws.
                dictionary.TryAdd( key( item ), value( item ) );
            }

            return dictionary;
        }

        public static TResult[] SelectArray< T, TResult >( this IList< T > list, Func< T, TResult > selector )
        {
            var result = new TResult[ list.Count ];
            for ( var i = 0; i < result.Length; i++ )
            {
                result[ i ] = selector( list[ i ] );
            }

            return result;
        }

        public static T MaxElement< T >( this IEnumerable< T > source, Func< T, float > key )
        {
            // MaxBy returns the first element with the largest key. On an empty source it throws
            // for value types and returns null for reference types.
            return Enumerable.MaxBy( source, key );
        }

        public static T MinElement< T >( this IEnumerable< T > source, Func< T, float > key )
        {
            // Same rules as MaxElement, using the smallest key.
            return Enumerable.MinBy( source, key );
        }

        public static LinkedList< T > ToLinkedList< T >( this IEnumerable< T > source )
        {
            return new LinkedList< T >( source );
        }
    }
}
