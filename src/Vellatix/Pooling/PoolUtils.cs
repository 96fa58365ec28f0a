/*
 * Static registry that sends cloning and recycling to per-prefab pools. PoolCreate builds a pool
 * and maps the prefab to it. Cloning through that pool registers each instance in the second map,
 * which Recycle checks to hand the object back. Objects created without a pool are instantiated
 * and destroyed the ordinary way.
 */
using System.Collections.Generic;
using UnityEngine;
using Vellatix.Pooling.Private;

namespace Vellatix
{
    public static class PoolUtils
    {
        private static readonly Dictionary< GameObject, Pool > _poolsByPrefab = new Dictionary< GameObject, Pool >();
        private static readonly Dictionary< GameObject, Pool > _poolsByInstance = new Dictionary< GameObject, Pool >();

        public static Pool PoolCreate( GameObject prefab, int count )
        {
            var pool = Pool.CreateLocalPool( prefab );
            pool.FillElements( count, true );
            _poolsByPrefab[ prefab ] = pool;
            return pool;
        }

        public static GameObject PoolClone( this GameObject prefab, bool active )
        {
            Pool pool;
            // The null test uses Unity's overloaded equality, so a pool that has been destroyed
            // falls back to plain instantiation.
            if ( _poolsByPrefab.TryGetValue( prefab, out pool ) && pool != null )
            {
                return pool.PoolClone( active );
            }

            var go = Object.Instantiate( prefab );
            go.SetActive( active );
            return go;
        }

        internal static void Register( GameObject go, Pool pool )
        {
            _poolsByInstance[ go ] = pool;
        }

        public static void Recycle( GameObject go )
        {
            Pool pool;
            if ( _poolsByInstance.TryGetValue( go, out pool ) && pool != null )
            {
                pool.Recycle( go );
            }
            else
            {
                // Unregistered objects, and objects whose pool was destroyed, are destroyed.
                Object.Destroy( go );
            }
        }

        public static void Recycle( this Component component )
        {
            Recycle( component.gameObject );
        }
    }
}
