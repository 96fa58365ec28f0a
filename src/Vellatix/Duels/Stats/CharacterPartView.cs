/*
 * Scene component that ties a GameObject to a CharacterPart. Create makes an object named after
 * the part's info, attaches this component holding the part and passes the parent to ResetPRS;
 * skinnedMeshRenderer is not set there.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    public class CharacterPartView: MonoBehaviour
    {
        private CharacterPart _part;
        public CharacterPart part { get { return _part; } }

        public SkinnedMeshRenderer skinnedMeshRenderer;
            
        public static CharacterPartView Create(Transform parent, CharacterPart part)
        {
            var go = new GameObject(part.info.name);
            var view = go.AddComponent<CharacterPartView>();
            view._part = part;
            view.transform.ResetPRS(parent);

            return view;
        }
    }
}
