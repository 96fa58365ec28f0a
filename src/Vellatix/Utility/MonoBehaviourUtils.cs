/*
 * Extensions for MonoBehaviours. They guard singleton slots by destroying any duplicate, and
 * start, stop or restart coroutines by the name of a delegate's method. They also run callbacks
 * once a coroutine finishes, once a condition turns false, or after a delay. Stopping by name only
 * affects coroutines that were started by name, so the start and stop overloads here are meant to
 * be used as a pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Vellatix
{
    public static class MonoBehaviourUtils
    {
        /// <summary>
        /// The first behaviour to call this takes the slot, and calling again with the same
        /// behaviour keeps it. Any other caller has its whole GameObject destroyed and gets false,
        /// so it should skip its own setup; Unity's Destroy takes effect at the end of the frame.
        /// </summary>
        public static bool CheckInstance< T >( this T behaviour, ref T instance ) where T : MonoBehaviour
        {
            if ( instance == null || instance == behaviour )
            {
                instance = behaviour;
                return true;
            }

            Object.Destroy( behaviour.gameObject );
            return false;
        }

        public static bool CheckGlobalInstance< T >( this T behaviour, ref T instance ) where T : MonoBehaviour
        {
            if ( !behaviour.CheckInstance( ref instance ) )
            {
                return false;
            }

            // The root is used because DontDestroyOnLoad only keeps root GameObjects alive across
            // scene loads.
            Object.DontDestroyOnLoad( behaviour.transform.root.gameObject );
            return true;
        }

        public static Coroutine StartCoroutine< T >( this MonoBehaviour behaviour, Func< T, IEnumerator > method, T arg )
        {
            // Unity looks the coroutine up by name on this behaviour, so the delegate must name a
            // method of the behaviour's own class, not a lambda.
            return behaviour.StartCoroutine( method.Method.Name, arg );
        }

        public static Coroutine StartCoroutine( this MonoBehaviour behaviour, Func< IEnumerator > method )
        {
            return behaviour.StartCoroutine( method.Method.Name );
        }

        public static void StopCoroutine< T >( this MonoBehaviour behaviour, Func< T, IEnumerator > method )
        {
            behaviour.StopCoroutine( method.Method.Name );
        }

        public static void StopCoroutine( this MonoBehaviour behaviour, Func< IEnumerator > method )
        {
            behaviour.StopCoroutine( method.Method.Name );
        }

        public static Coroutine RestartCoroutine( this MonoBehaviour behaviour, Func< IEnumerator > method )
        {
            // Stopping first makes sure at most one copy of the named coroutine runs afterwards.
            behaviour.StopCoroutine( method );
            return behaviour.StartCoroutine( method );
        }

        public static Coroutine WaitCoroutine( this MonoBehaviour behaviour, Coroutine task, Action onComplete )
        {
            return behaviour.StartCoroutine( C_WaitCoroutine( task, onComplete ) );
        }

        public static Coroutine WaitWhile< T >( this T behaviour, Func< T, bool > predicate, Action onComplete = null ) where T : MonoBehaviour
        {
            // StartCoroutine runs up to the first yield at once, so if the predicate is already
            // false, onComplete runs before this returns.
            return behaviour.StartCoroutine( C_WaitWhile( behaviour, predicate, onComplete ) );
        }

        public static Coroutine WaitTime( this MonoBehaviour behaviour, float time, Action action )
        {
            return behaviour.StartCoroutine( C_WaitTime( time, action ) );
        }

        /// <summary>
        /// Yielding a Coroutine waits for it to finish. Coroutines that are already running keep
        /// running in parallel, so this effectively waits until the last of them is done.
        /// </summary>
        public static IEnumerator ToIEnumerator( this IEnumerable< Coroutine > tasks )
        {
            foreach ( var task in tasks )
            {
                yield return task;
            }
        }

        private static IEnumerator C_WaitCoroutine( Coroutine task, Action onComplete )
        {
            yield return task;
            onComplete.SafeInvoke();
        }

        private static IEnumerator C_WaitWhile< T >( T behaviour, Func< T, bool > predicate, Action onComplete )
        {
            while ( predicate( behaviour ) )
            {
                yield return null;
            }

            onComplete.SafeInvoke();
        }

        private static IEnumerator C_WaitTime( float time, Action action )
        {
            // WaitForSeconds counts scaled time, so the delay stretches when Time.timeScale is
            // below 1.
            yield return new WaitForSeconds( time );
            action.SafeInvoke();
        }
    }
}
