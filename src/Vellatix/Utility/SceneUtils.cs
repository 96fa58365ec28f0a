/*
 * Enumerates the root objects of every loaded scene and, from those roots, every component of a
 * type anywhere in their hierarchies, inactive objects included. The root list is one shared
 * static buffer refilled for each scene, so one enumeration should finish before another starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Vellatix
{
    public static class SceneUtils
    {
        private static List< GameObject > _tmpGameObjects = new List< GameObject >( 20 );

        public static IEnumerable<GameObject> GetRootGameObjects()
        {
            for ( var i = 0; i < SceneManager.sceneCount; i++ )
            {
                SceneManager.GetSceneAt( i ).GetRootGameObjects( _tmpGameObjects );
                foreach ( var go in _tmpGameObjects )
                {
                    yield return go;
                }
            }
        }

        public static IEnumerable< T > FindSceneComponents< T >() where T : Component
        {
            var tmpComponents = new List<T>( 10 );
            foreach ( var go in GetRootGameObjects() )
            {
                go.GetComponentsInChildren( true, tmpComponents );
                foreach ( var component in tmpComponents )
                {
                    yield return component;
                }
            }
        }
    }
}
