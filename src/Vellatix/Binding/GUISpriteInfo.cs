/*
 * A ScriptableObject asset that holds a single Sprite reference.
 */
using UnityEngine;

namespace Vellatix {
    public class GUISpriteInfo : ScriptableObject {
        public Sprite sprite;
    }
}
