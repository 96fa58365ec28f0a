/*
 * Extension methods on Transform for enumerating and destroying children, walking parents,
 * resetting or copying position, rotation and scale, building hierarchy paths and searching by
 * name. The Change methods compare the current value with the target through Near and assign only
 * when they differ, returning whether anything changed so that callers can skip dependent work.
 * Reset and assign methods return the transform so that calls can be chained.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Vellatix
{
    public static class TransformUtils
    {
        public static void DestroyChildren( this Transform transform )
        {
            transform.DestroyChildren( true );
        }

        /// <summary>
        /// Snapshots the children into a linked list first. The lazy index walk in GetChildren
        /// would skip the next child each time one was detached during the loop.
        /// </summary>
        public static void DestroyChildren( this Transform transform, bool detach )
        {
            foreach ( var child in transform.GetChildren().ToLinkedList() )
            {
                child.DestroyGameObject( detach );
            }
        }

        /// <summary>
        /// Lazy, and rereads childCount at every step, so changing the hierarchy during iteration
        /// shifts which children come back.
        /// </summary>
        public static IEnumerable<Transform> GetChildren( this Transform transform )
        {
            for ( var i = 0; i < transform.childCount; i++ )
            {
                yield return transform.GetChild( i );
            }
        }

        /// <summary>
        /// Appends without clearing, so one list can gather the children of several transforms.
        /// </summary>
        public static void GetChildren( this Transform transform, List< Transform > list )
        {
            for ( var i = 0; i < transform.childCount; i++ )
            {
                list.Add( transform.GetChild( i ) );
            }
        }

        public static Transform[] GetChildrenArray( this Transform transform )
        {
            var list = new Transform[ transform.childCount ];
            for ( var i = 0; i < transform.childCount; i++ )
            {
                list[ i ] = transform.GetChild( i );
            }

            return list;
        }

        public static void ForEachChildren( this Transform transform, Action< Transform > action )
        {
            for ( var i = 0; i < transform.childCount; i++ )
            {
                action.Invoke( transform.GetChild( i ) );
            }
        }

        /// <summary>
        /// The name is chosen in order: the given name, then the old child's name, then "child".
        /// The old child is destroyed with detach true, and its replacement is placed under parent
        /// with local position, rotation and scale reset.
        /// </summary>
        public static void RecreateChild( this Transform parent, ref Transform child, string name = null )
        {
            string childName = name;
            if ( child != null )
            {
                if ( childName.IsNullOrEmpty() )
                {
                    childName = child.name;
                }

                child.DestroyGameObject( true );
            }

            child = new GameObject( !childName.IsNullOrEmpty() ? childName : "child" ).transform;
            child.ResetPRS( parent );
        }

        public static IEnumerable< Transform > GetParents( this Transform transform )
        {
            var currentParent = transform.parent;
            while ( currentParent != null )
            {
                yield return currentParent;

                currentParent = currentParent.parent;
            }
        }

        public static Transform ResetPR( this Transform transform )
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            return transform;
        }

        /// <summary>
        /// SetParent with worldPositionStays false keeps the local values, which are then zeroed.
        /// Scale is left unchanged here, unlike in ResetPRS.
        /// </summary>
        public static Transform ResetPR( this Transform transform, Transform parent )
        {
            transform.SetParent( parent, false );
            return transform.ResetPR();
        }

        public static Transform ResetPRS( this Transform transform )
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
            return transform;
        }

        public static Transform ResetPRS( this Transform transform, Transform parent )
        {
            transform.SetParent( parent, false );
            return transform.ResetPRS();
        }

        public static Transform AssignPRFrom( this Transform transform, Transform from )
        {
            transform.position = from.position;
            transform.rotation = from.rotation;
            return transform;
        }

        public static Transform AssignPRSFrom( this Transform transform, Transform from )
        {
            transform.position = from.position;
            transform.rotation = from.rotation;
            transform.localScale = from.localScale;
            return transform;
        }

        /// <summary>
        /// Setting parent first keeps the world pose, so the world position and rotation assigned
        /// next land exactly. localScale is copied as a local value, which matches because both
        /// transforms now share the same parent.
        /// </summary>
        public static Transform AssignFrom( this Transform transform, Transform from )
        {
            transform.parent = from.parent;
            transform.position = from.position;
            transform.rotation = from.rotation;
            transform.localScale = from.localScale;
            return transform;
        }

        /// <summary>
        /// Starts at other's parent, so a transform is not its own parent; any ancestor counts, not
        /// only the direct one.
        /// </summary>
        public static bool IsParentOf( this Transform transform, Transform other )
        {
            for ( var p = other.parent; p != null; p = p.parent )
            {
                if ( p == transform )
                {
                    return true;
                }
            }

            return false;
        }

        public static Vector3 InverseTransformScale( this Transform transform, Vector3 scale )
        {
            return Vector3.Scale( scale,  transform.lossyScale.InverseValues() );
        }

        /// <summary>
        /// Gives the rotation relative to this transform's world rotation, so transform.rotation
        /// multiplied by the result gives back the input.
        /// </summary>
        public static Quaternion InverseRotation( this Transform transform, Quaternion rotation )
        {
            return Quaternion.Inverse( transform.rotation ) * rotation;
        }

        /// <summary>
        /// Because the value passes through a quaternion, the result is Unity's normalised Euler
        /// form in 0 to 360, not the input numbers.
        /// </summary>
        public static Vector3 InverseTransformEulerAngles( this Transform transform, Vector3 angles )
        {
            return transform.InverseRotation( Quaternion.Euler( angles ) ).eulerAngles;
        }

        /// <summary>
        /// Without a parent, local scale equals world scale, so lossyScale is copied directly.
        /// Otherwise it is first converted into the parent's space.
        /// </summary>
        public static void CopyLossyScale( this Transform target, Transform source )
        {
            if ( target.parent == null )
            {
                target.localScale = source.lossyScale;
                return;
            }

            target.localScale = target.parent.InverseTransformScale( source.lossyScale );
        }

        public static bool ChangePosition( this Transform transform, Vector3 position, float delta )
        {
            if ( transform.position.Near( position, delta ) )
            {
                return false;
            }
            transform.position = position;
            return true;
        }

        public static bool ChangePosition( this Transform transform, Vector3 position )
        {
            if ( transform.position.Near( position ) )
            {
                return false;
            }
            transform.position = position;
            return true;
        }

        public static bool ChangeLocalPosition( this Transform transform, Vector3 position, float delta )
        {
            if ( transform.localPosition.Near( position, delta ) )
            {
                return false;
            }
            transform.localPosition = position;
            return true;
        }

        public static bool ChangeLocalPosition( this Transform transform, Vector3 position )
        {
            if ( transform.localPosition.Near( position ) )
            {
                return false;
            }
            transform.localPosition = position;
            return true;
        }

        /// <summary>
        /// Unlike the position and scale variants, the tolerance here is fixed at 0.001.
        /// </summary>
        public static bool ChangeAngles( this Transform transform, Vector3 angles )
        {
            if ( transform.eulerAngles.Near( angles, 0.001f ) )
            {
                return false;
            }
            transform.eulerAngles = angles;
            return true;
        }

        public static bool ChangeLocalAngles( this Transform transform, Vector3 angles )
        {
            if ( transform.localEulerAngles.Near( angles, 0.001f ) )
            {
                return false;
            }
            transform.localEulerAngles = angles;
            return true;
        }

        public static bool ChangeLocalScale( this Transform transform, Vector3 scale, float delta )
        {
            if ( transform.localScale.Near( scale, delta ) )
            {
                return false;
            }
            transform.localScale = scale;
            return true;
        }

        public static bool ChangeLocalScale( this Transform transform, Vector3 scale )
        {
            if ( transform.localScale.Near( scale ) )
            {
                return false;
            }
            transform.localScale = scale;
            return true;
        }

        public static string GetPath( this Transform transform )
        {
            return transform.GetPath( null );
        }

        /// <summary>
        /// Builds from the leaf upward by inserting each parent name and a '/' at the front,
        /// stopping before root. For Root/A/B with root = Root the result is "/A/B", and without a
        /// root it is "/Root/A/B". A root that is not an ancestor yields the full path.
        /// </summary>
        public static string GetPath( this Transform transform, Transform root )
        {
            var path = new StringBuilder( 100 );
            path.Append( '/' );
            path.Append( transform.name );

            for ( var parent = transform.parent; parent != null && parent != root; parent = parent.parent )
            {
                path.Insert( 0, parent.name );
                path.Insert( 0, '/' );
            }

            return path.ToString();
        }

        /// <summary>
        /// Sorts a snapshot by name and then writes sibling indices 0, 1, 2 and so on in that
        /// order, so the hierarchy follows the sorted array.
        /// </summary>
        public static void SortChildrenByName( this Transform transform )
        {
            var i = 0;
            var children = transform.GetChildrenArray();
            children.Sort( t => t.name );
            foreach ( var child in children )
            {
                child.SetSiblingIndex( i++ );
            }
        }

        /// <summary>
        /// Depth-first in sibling order: each child is checked, then its whole subtree, before the
        /// next sibling. A deep match under the first child therefore wins over a direct child
        /// further along, and the transform itself is never checked.
        /// </summary>
        public static Transform GetChildByName( this Transform transform, string name )
        {
            Transform childByName = null;
            foreach ( var child in transform.GetChildren() )
            {
                if ( child.name == name )
                {
                    childByName = child;
                }
                else
                {
                    childByName = child.GetChildByName( name );
                }

                if ( childByName != null )
                {
                    return childByName;
                }
            }

            return null;
        }

        public static Transform GetTopParent( this Transform transform )
        {
            return transform.GetTopParent(null);
        }

        /// <summary>
        /// Climbs until there is no parent or defaultTopParent is reached, and returns the
        /// transform itself if it is defaultTopParent. If defaultTopParent is null or not an
        /// ancestor, the hierarchy root is returned.
        /// </summary>
        public static Transform GetTopParent( this Transform transform, Transform defaultTopParent )
        {
            var parent = transform;
            while ( parent.parent != null && parent != defaultTopParent )
            {
                parent = parent.parent;
            }

            return parent;
        }
    }
}
