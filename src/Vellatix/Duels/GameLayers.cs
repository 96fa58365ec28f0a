/*
 * Names Unity layer indices, and sets a layer on a GameObject and then recursively on each child
 * that GetChildren returns, so the whole subtree ends up on one layer.
 */
using UnityEngine;
using Vellatix;

namespace Vellatix.Duels
{
    public static class GameLayers
    {
        public static int
            Default = 0,
            TransparentFX = 1,
            IgnoreRaycast = 2,
            Water = 4,
            UI = 5,
            Character = 8,
            Clouds = 9,
            SceneCharacter = 10,
            GUICustom = 29,
            GUI3D = 30,
            UIItemRender = 31;

        /// <summary>
        /// This is a depth-first walk: every descendant is reached by the same call on its child's
        /// gameObject.
        /// </summary>
        public static void SetLayer(GameObject obj, int layer)
        {
            obj.layer = layer;
            obj.transform.GetChildren().ForEach(child => SetLayer(child.gameObject, layer));
        }
    }
}
