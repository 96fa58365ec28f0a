/*
 * Variant of the fight action history that drops the slot queue: each matching action's view is
 * cloned directly under this object, with no shifting and no slot move.
 */
namespace Vellatix.Duels {
    public class CharacterActionsGUIViewEmitter : CharacterActionsFightGUIView {
        protected override void OnActionUsed(BattleAction action) {
            if(IsThatController(action.isPlayer)) {
                CharacterActionGUIView actionView = source.Clone<CharacterActionGUIView>();
                actionView.Init(action, transform);
            }
        }
    }
}
