/*
 * Shows one BattleAnimationInfo in a list. Use asks the parent FakeBattleActions2GUIView to build
 * an action from that animation and runs the action on the current battle controller.
 */
using Vellatix.Binding;
using JetBrains.Annotations;

namespace Vellatix.Duels {
    public class CharacterActionFakeFightListItem2 : GUIItemView {
        public BattleAnimationInfo battleAnimation {
            get {
                return (BattleAnimationInfo) item;
            }
        }

        public string animationName {
            get {
                return battleAnimation.name;
            }
        }

        private FakeBattleActions2GUIView view {
            get {
                return GetComponentInParent<FakeBattleActions2GUIView>();
            }
        }

        public void Use() {
            // The 'as' cast yields null unless the active controller is a FakeBattleController, so
            // Use does nothing in other battles or when there is no instance.
            var fakeBattleController = BattleController.instance as FakeBattleController;
            if(fakeBattleController != null) {
                fakeBattleController.ExecuteAction(view.MakeActionFromAnimation(battleAnimation, true));
            }
        }
    }
}
