/*
 * Presents a read-only list view whose count and items come from delegates called on every access,
 * so the view follows later changes in its source. The extension method builds such a view over an
 * IList and projects each element when it is read, without copying the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Vellatix.Collections
{
    public class SelectionCollection< T > : IReadOnlyList< T >
    {
        private readonly Func< int > _count;
        private readonly Func< int, T > _getItem;

        public SelectionCollection( Func< int > count, Func< int, T > getItem )
        {
            _count = count;
            _getItem = getItem;
        }

        public int Count { get { return _count(); } }

        public T this[ int index ] { get { return _getItem( index ); } }

        public IEnumerator< T > GetEnumerator()
        {
            // Count is re-read on each pass, so a source that shrinks or grows during enumeration
            // changes where the loop stops.
            for ( var i = 0; i < Count; i++ )
            {
                yield return this[ i ];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static class SelectionCollectionUtils
    {
        public static SelectionCollection< TResult > ToSelectionCollection< T, TResult >( this IList< T > source, Func< T, TResult > select )
        {
            return new SelectionCollection< TResult >( () => source.Count, i => select( source[ i ] ) );
        }
    }
}
