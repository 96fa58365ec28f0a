/*
 * Keeps copies of one prefab on a stack under its own GameObject. FillElements creates copies
 * ahead of time. PoolClone pops a copy, or instantiates one when the stack is empty, and registers
 * it with PoolUtils. Recycle deactivates the object, moves it back under the pool and pushes it
 * onto the stack.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Pooling.Private
{
    public class Pool : MonoBehaviour
    {
        private GameObject _prefab;
        private readonly Stack< GameObject > _free = new Stack< GameObject >();

        public static Pool CreateLocalPool( GameObject prefab )
        {
            var pool = new GameObject( "Pool " + prefab.name ).AddComponent< Pool >();
            pool._prefab = prefab;
            return pool;
        }

        public void FillElements( int count, bool deactivate )
        {
            // Fills the stack up to count rather than adding count copies: with 3 free and count
            // 5, two copies are created.
            for ( var i = _free.Count; i < count; i++ )
            {
                var go = Instantiate( _prefab, transform, false );
                if ( deactivate )
                {
                    go.SetActive( false );
                }
                _free.Push( go );
            }
        }

        public GameObject PoolClone( bool active, Transform parent = null )
        {
            var go = _free.Count > 0 ? _free.Pop() : Instantiate( _prefab, parent );
            PoolUtils.Register( go, this );
            // With no parent, a popped copy stays under the pool's transform, while a newly
            // instantiated copy sits at the scene root.
            if ( parent != null )
            {
                go.transform.SetParent( parent, false );
            }
            go.SetActive( active );
            return go;
        }

        public T PoolClone< T >( Transform parent = null ) where T : Component
        {
            return PoolClone( true, parent ).GetComponent< T >();
        }

        public void Recycle( GameObject go )
        {
            go.SetActive( false );
            go.transform.SetParent( transform, false );
            _free.Push( go );
        }
    }
}
