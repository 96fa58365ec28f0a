/*
 * Shows one BattleAction's icon, title and power and animates itself into a slot. ChangeSlot
 * reparents the view and records its starting point. FixedUpdate then interpolates local position
 * toward zero and local scale toward one over a time derived from distance and _moveSpeed.
 */
using Vellatix.Binding;
using JetBrains.Annotations;
using UnityEngine;

namespace Vellatix.Duels {
    public class CharacterActionGUIView : DataSource {
        [SerializeField]
        private float _moveSpeed;
        [SerializeField]
        private bool _recalculateSpeed;

        private BattleAction _action;
        private Vector3 _startPosition = Vector3.zero;
        private Vector3 _startScale = Vector3.one;
        private float _startTime;
        /// <summary>
        /// Duration of the move in seconds, set by ChangeSlot as distance divided by _moveSpeed.
        /// </summary>
        private float _moveTime;

        public GUISpriteInfo actionIcon {
            get {
                return _action.info.Load<GUISpriteInfo>("Sprite");
            }
        }

        public int actionPower {
            get {
                return _action.value;
            }
        }

        public string actionTitle {
            get {
                return _action.info.title_temp;
            }
        }

        public override bool sourceEnabled {
            get {
                return _action != null;
            }
        }

        public virtual void Init(BattleAction action, Transform newParent) {
            _action = action;
            // Bindings are told the data changed; sourceEnabled becomes true once _action is set.
            OnDataChanged();
            TransformUtils.ResetPRS(transform, newParent);
        }

        protected virtual void FixedUpdate() {
            // Vector3.Slerp clamps the fraction to 0..1, so once the move time has passed the view
            // rests at the slot origin with unit scale. For example, a start 200 units away with
            // _moveSpeed 400 gives _moveTime 0.5 s.
            transform.localPosition = Vector3.Slerp(_startPosition, Vector3.zero, (Time.time - _startTime) / _moveTime);
            transform.localScale = Vector3.Slerp(_startScale, Vector3.one, (Time.time - _startTime) / _moveTime);
            if(_recalculateSpeed) {
                // One-shot inspector flag; it is cleared so the move time is recomputed from the
                // distance only once.
                _recalculateSpeed = false;
                _moveTime = Mathf.Abs((Vector3.zero - _startPosition).magnitude) / _moveSpeed;
            }
        }

        public virtual void ChangeSlot(Transform newParent) {
            // Scale is captured before reparenting and position after it, so the start position is
            // expressed in the new parent's space.
            _startScale = transform.localScale;
            transform.parent = newParent;
            _startTime = Time.time;
            _startPosition = transform.localPosition;
            _moveTime = Mathf.Abs((Vector3.zero - _startPosition).magnitude) / _moveSpeed;
        }
    }
}
