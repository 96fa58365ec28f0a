/*
 * List entry for a CharacterPart offered in a crate; G_Apply hands that part to the RewardsGUIView
 * singleton to be applied.
 */
using Vellatix.Binding;
using JetBrains.Annotations;
using UnityEngine;

namespace Vellatix.Duels {
    public class CharacterPartCrateGUIView : GUIItemView {
        public CharacterPart part {
            get {
                return GetItem<CharacterPart>();
            }
        }

        public CharacterPartTypeInfo typeInfo {
            get {
                return part.info.type;
            }
        }

        public void G_Apply() {
            RewardsGUIView.instance.ApplyPart(part);
        }
    }
}
