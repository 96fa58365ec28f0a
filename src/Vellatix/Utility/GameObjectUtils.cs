/*
 * Helpers for GameObject activation, layers, parent lookup and destruction.
 */
using UnityEngine;

namespace Vellatix
{
    public static class GameObjectUtils
    {
        public static bool ChangeActive( this GameObject go, bool active )
        {
            // Compares activeSelf, so the result tells whether the object's own flag actually
            // changed.
            if ( go.activeSelf == active )
            {
                return false;
            }

            go.SetActive( active );
            return true;
        }

        public static bool InLayer( this GameObject go, int layerMask )
        {
            // Tests the layer's bit in the mask: layer 8 matches any mask that contains 256.
            return ( layerMask & ( 1 << go.layer ) ) != 0;
        }

        public static void SetLayer( this GameObject go, int layer )
        {
            go.layer = layer;
        }

        public static void SetChildrenLayer( this GameObject go, int layer )
        {
            go.layer = layer;
            // The recursion gives the layer to the whole subtree, not only to direct children.
            go.transform.ForEachChildren( child => child.gameObject.SetChildrenLayer( layer ) );
        }

        public static T GetComponentInParent< T >( GameObject go, bool includeInactive ) where T : Component
        {
            // Starts at go itself and returns the nearest match; without includeInactive, matches
            // on objects inactive in the hierarchy are skipped.
            for ( var t = go.transform; t != null; t = t.parent )
            {
                var component = t.GetComponent< T >();
                if ( component != null && ( includeInactive || t.gameObject.activeInHierarchy ) )
                {
                    return component;
                }
            }

            return null;
        }

        public static void DestroyGameObject( this Component component, bool detach )
        {
            if ( detach )
            {
                // Destroy takes effect later in the frame, so detaching first removes the object
                // from its parent's children at once.
                component.transform.SetParent( null, false );
            }

            Object.Destroy( component.gameObject );
        }
    }
}
