/*
 * Displays one character controller's name, health and statuses. It refreshes through
 * OnDataChanged whenever a battle response, status change, defeat or status processing is
 * reported. Subscriptions are added in OnUpdateItem and removed in OnClear. OnBattleActionResponse
 * is static, so a view that is never cleared stays subscribed to it.
 */
using System.Collections.Generic;

namespace Vellatix.Duels {
    public class BattleCharacterControllerGUIView : GUIItemView {
        protected override void OnUpdateItem() {
            base.OnUpdateItem();

            BattleController.OnBattleActionResponse += OnBattleActionUpdate;
            _controller.OnStatusApplied += OnStatusChanged;
            _controller.OnStatusRemoved += OnStatusChanged;
            _controller.OnDefeated += _controller_OnDefeated;
            _controller.OnStatusesProcessed += _controller_OnStatusesProcessed;
        }

        /// <summary>
        /// Must run while the same controller is still the bound item, or the handlers stay
        /// attached to the old one.
        /// </summary>
        protected override void OnClear() {
            base.OnClear();

            BattleController.OnBattleActionResponse -= OnBattleActionUpdate;
            _controller.OnStatusApplied -= OnStatusChanged;
            _controller.OnStatusRemoved -= OnStatusChanged;
            _controller.OnDefeated -= _controller_OnDefeated;
            _controller.OnStatusesProcessed -= _controller_OnStatusesProcessed;
        }

        private void OnStatusChanged(BattleStatus status) {
            OnDataChanged();
        }

        private void OnBattleActionUpdate(BattleAction action) {
            OnDataChanged();
        }

        private void _controller_OnDefeated() {
            OnDataChanged();
        }

        private void _controller_OnStatusesProcessed() {
            OnDataChanged();
        }

        BattleCharacterController _controller { get { return GetItem<BattleCharacterController>(); } }
        public Character character { get { return _controller.character; } }
        public string characterName { get { return character.name; } }
        /// <summary>
        /// Float ratio, for example 30 / 120 = 0.25; an initialHealt of 0 gives infinity or NaN.
        /// </summary>
        public float characterHealthPercent { get { return (float)_controller.health / (float)_controller.initialHealt; } }
        public float characterHealth { get { return _controller.health; } }
        public float characterMaxHealth { get { return _controller.initialHealt; } }

        public List<BattleStatus> statuses { get { return _controller.statuses; } }
    }
}
