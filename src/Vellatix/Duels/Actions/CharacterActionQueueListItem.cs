/*
 * List entry for a queued BattleAction that shows its icon and colours it white for the player and
 * red otherwise. It plays an Animation on the same object when either player controller starts
 * executing this action. The animation is stopped in Start, and the controller events are hooked
 * only while the component is enabled.
 */
namespace Vellatix.Duels {

    using Vellatix;
    using Vellatix.Binding;
    using JetBrains.Annotations;
    using System;
    using UnityEngine;

    public class CharacterActionQueueListItem : GUIItemView {
        /// <summary>
        /// Guards against adding the handlers twice and against removing handlers that were never
        /// added.
        /// </summary>
        private bool _subscribed;

        public BattleAction action {
            get {
                return item as BattleAction;
            }
        }

        public BattleActionInfo info {
            get {
                return this.action.info;
            }
        }

        public GUISpriteInfo icon {
            get {
                return this.info.Load<GUISpriteInfo>("Sprite");
            }
        }

        public Color effectColor {
            get {
                return this.action.isPlayer ? Color.white : Color.red;
            }
        }

        protected override void OnEnable() {
            base.OnEnable();
            this.Subscribe();
        }

        protected override void OnDisable() {
            base.OnDisable();
            this.Unsubscribe();
        }

        [UsedImplicitly]
        private void Start() {
            this.EffectAction(e => {
                e.Stop();
            });
        }

        private void EffectAction(Action<Animation> effectAction) {
            // Without an Animation component the callback is skipped, so such an entry shows no
            // effect.
            Animation component = base.GetComponent<Animation>();
            if (component != null) {
                CommonUtils.SafeInvoke<Animation>(effectAction, component);
            }
        }

        private void Controller_ActionStartExecute(BattleAction action) {
            // Both controllers raise events into this handler, so the reference comparison picks
            // out events for this entry's own action.
            if (this.action == action) {
                this.EffectAction(e => {
                    e.Play();
                });
            }
        }

        private void Subscribe() {
            // Hooks only when both player controllers exist. If they are missing at enable time,
            // the entry stays unsubscribed until it is enabled again.
            if ((!this._subscribed && (BattleController.instance != null)) && ((BattleController.instance.player1Controller != null) && (BattleController.instance.player2Controller != null))) {
                BattleController.instance.player1Controller.ActionStartExecute += new Action<BattleAction>(this.Controller_ActionStartExecute);
                BattleController.instance.player2Controller.ActionStartExecute += new Action<BattleAction>(this.Controller_ActionStartExecute);
                this._subscribed = true;
            }
        }

        private void Unsubscribe() {
            if ((this._subscribed && (BattleController.instance != null)) && ((BattleController.instance.player1Controller != null) && (BattleController.instance.player2Controller != null))) {
                // Removing a new delegate built from the same method and target matches the one
                // added in Subscribe.
                BattleController.instance.player1Controller.ActionStartExecute -= new Action<BattleAction>(this.Controller_ActionStartExecute);
                BattleController.instance.player2Controller.ActionStartExecute -= new Action<BattleAction>(this.Controller_ActionStartExecute);
                this._subscribed = false;
            }
        }
    }
}
