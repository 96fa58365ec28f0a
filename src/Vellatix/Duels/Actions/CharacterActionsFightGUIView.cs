/*
 * Keeps a short history of the actions used by one fighter in a row of slots. The watched
 * CharacterController comes from the bound source property. ActionStartExecute events from the
 * battle controllers are filtered by IsThatController, and each matching action gets a cloned view
 * that starts at _startSlot. That view then glides into slot 0 after older views have shifted one
 * slot along. When the watched controller changes to another non-null one, all slot contents are
 * destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vellatix.Binding;
using JetBrains.Annotations;
using UnityEngine;

namespace Vellatix.Duels {
    public class CharacterActionsFightGUIView : DataTranslator {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(CharacterController))]
        private PropertyDelegate _sourceProperty;
        [SerializeField]
        private Transform[] _slots;
        [SerializeField]
        private Transform _startSlot;
        [SerializeField]
        private CharacterActionGUIView _src;

        private CharacterController _controller;

        protected CharacterActionGUIView source {
            get {
                return _src;
            }
        }

        protected override void OnEnable() {
            base.OnEnable();
            playerController.ActionStartExecute += OnActionUsed;
            // The opponent controller is null when there is no BattleController instance, hence
            // this guard.
            if(opponentController != null) {
                opponentController.ActionStartExecute += OnActionUsed;
            }
        }

        protected override void OnDisable() {
            base.OnDisable();
            playerController.ActionStartExecute -= OnActionUsed;
            if(opponentController != null) {
                opponentController.ActionStartExecute -= OnActionUsed;
            }
        }

        protected virtual void OnActionUsed(BattleAction action) {
            if(IsThatController(action.isPlayer)) {
                CharacterActionGUIView actionView = source.Clone<CharacterActionGUIView>();
                // Init first parents the clone at the start slot so that ChangeSlot measures the
                // travel from there to slot 0.
                actionView.Init(action, _startSlot);
                actionView.ChangeSlot(GetFreeAndRecalculate());
            }
        }

        private bool IsFree(Transform slot) {
            return slot.childCount == 0;
        }

        private int actionsCount {
            get {
                return _slots.Where(s => !IsFree(s)).Count();
            }
        }

        private Transform GetFreeAndRecalculate() {
            // The oldest views are destroyed to make room. Destroy takes effect at the end of the
            // frame, so they are still children during this call.
            _slots[_slots.Length - 1].GetChildren().ForEach(c => Destroy(c.gameObject));
            // Walks from the back so each view moves exactly one slot. With three slots, views in
            // slot 1 go to slot 2, then views in slot 0 go to slot 1, leaving slot 0 for the new
            // view.
            for(int i = _slots.Length - 1; i > 0; i--) {
				_slots[i - 1].GetChildren().ForEach(c => {
                    var view = c.GetComponentInChildren<CharacterActionGUIView>();
                    if(view != null) {
                        view.ChangeSlot(_slots[i]);
                    }
                });
            }
            return _slots[0];
        }

        protected bool IsThatController(bool isPlayer) {
            // Returns true only in two cases: the watched controller is the fight's player
            // controller and the action is the player's, or it is the opponent controller and the
            // action is not. A missing controller or Fight gives false.
            if(_controller == null || Fight.instance == null) {
                return false;
            }
            if(Fight.instance.playerCharacterController == _controller) {
                if(isPlayer) {
                    return true;
                }
            }
            if(Fight.instance.opponentCharacterController == _controller) {
                if(!isPlayer) {
                    return true;
                }
            }
            return false;
        }

        protected override void PrepareData(ref bool changed) {
            var old = _controller;
            _controller = _sourceProperty.Get<CharacterController>();
            // Old views are cleared only on a switch to a different non-null controller; a change
            // to null keeps them and leaves changed untouched.
            if(_controller != null && old != _controller) {
                _slots.ForEach(s => s.GetChildren().ForEach(c => Destroy(c.gameObject)));
                changed = true;
            }
        }

        protected override IEnumerable<object> GetDataSources() {
            yield return _sourceProperty.GetTarget();
        }

        public BattleCharacterController playerController {
            get {
                if(BattleController.instance == null) {
                    // Without a BattleController instance, the first BattleCharacterController
                    // found in the scene is used.
                    return FindObjectOfType<BattleCharacterController>();
                }
                return BattleController.instance.player1Controller;
            }
        }

        public BattleCharacterController opponentController {
            get {
                return BattleController.instance == null ? null : BattleController.instance.player2Controller;
            }
        }
    }
}
