/*
 * Extensions on Unity objects: cloning through Instantiate, a liveness test that respects Unity's
 * destroyed-object null check, and a cast that gives null on a type mismatch.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace Vellatix
{
    public static class ObjectUtils
    {
        public static T Clone< T >( this T original ) where T : Object
        {
            return Object.Instantiate( original );
        }

        public static T Clone< T >( this T original, Vector3 position, Quaternion rotation ) where T : Object
        {
            return Object.Instantiate( original, position, rotation );
        }

        public static bool IsAlive( this object obj )
        {
            var unityObject = obj as Object;
            // The `is null` pattern skips Unity's overloaded ==. A Unity object then goes through
            // that operator, which reports destroyed objects as null, while any other object gets
            // a plain reference check.
            return unityObject is null ? obj != null : unityObject != null;
        }

        public static T As< T >( this Object obj ) where T : class
        {
            return obj as T;
        }
    }
}
