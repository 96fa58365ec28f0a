/*
 * Action view that plays its GUIEffect as soon as it is initialised and stays where Init put it,
 * because the base view's per-frame movement and slot changes are overridden with empty bodies.
 */
using Vellatix.Binding;
using JetBrains.Annotations;
using UnityEngine;

namespace Vellatix.Duels {
    public class CharacterActionGUIPopView : CharacterActionGUIView {
        [SerializeField]
        private GUIEffect _effect;

        public override void Init(BattleAction action, Transform newParent) {
            base.Init(action, newParent);
            _effect.Play(true);
        }

        protected override void FixedUpdate() {}

        public override void ChangeSlot(Transform newParent) {}
    }
}
