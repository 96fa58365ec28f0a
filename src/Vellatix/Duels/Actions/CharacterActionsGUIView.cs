/*
 * Builds the ordered list of a Character's actions, or of the parts that provide them, for a
 * drag-and-drop editor, and saves the new order. Actions and parts are cached as two index-aligned
 * arrays, where part i matches the partType of action i. A GUIDragNDropList rearrangement rewrites
 * both arrays and each action's index. Switch toggles which array sortedPartsActions exposes, and
 * Rearrange sends the order to App and then returns to the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vellatix.Binding;
using JetBrains.Annotations;
using UnityEngine;

namespace Vellatix.Duels {
    public class CharacterActionsGUIView : DataTranslator {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(Character))]
        private PropertyDelegate _sourceProperty;
        [SerializeField]
        private GUIFrameInfo _backFrame;
        [SerializeField]
        private bool _showActions;

        private Character _character;
        /// <summary>
        /// These caches are rebuilt when null or empty, so an empty result is recomputed on every
        /// read; PrepareData clears them when the bound character changes.
        /// </summary>
        private BattleActionOrderItem[] _actions;
        private BattleActionOrderItem[] _sortedActions;
        private CharacterPart[] _parts;

        public BattleActionOrderItem[] actions {
            get {
                if(_actions == null || _actions.Length == 0) {
                    _actions = _character.actions.SelectNotNull().ToArray();
                }
                return _actions;
            }
        }

        public BattleActionOrderItem[] sortedActions {
            get {
                CheckActions();
                return _sortedActions;
            }
        }

        public CharacterPart[] sortedParts {
            get {
                CheckParts();
                return _parts;
            }
        }

        public object[] sortedPartsActions {
            get {
                return _showActions ? sortedActions.Select(a => a).ToArray() : sortedParts;
            }
        }

        public bool showActions {
            get {
                return _showActions;
            }
        }

        protected override void OnEnable() {
            base.OnEnable();
            GUIDragNDropList.ItemsArranged += GUIDragNDropList_ItemsArranged;
        }

        protected override void OnDisable() {
            base.OnDisable();
            GUIDragNDropList.ItemsArranged -= GUIDragNDropList_ItemsArranged;
        }

        private void CheckParts() {
            if(_parts == null || _parts.Length == 0) {
                var parts = _character.parts.ToArray();
                var lightActions = sortedActions.SelectNotNull().ToList();
                var list = new List<CharacterPart>();
                for(int i = 0; i < lightActions.Count; i++) {
                    // FirstOrDefault leaves null in a position whose action has no part of that
                    // type, which keeps the arrays aligned by position.
                    list.Add(parts.Where(p => p.info.type == lightActions[i].partType).FirstOrDefault());
                }
                _parts = list.ToArray();
            }
        }

        private void CheckActions() {
            if(_sortedActions == null || _sortedActions.Length == 0) {
                List<BattleActionOrderItem> list = new List<BattleActionOrderItem>();
                list.AddRange(actions);
                // The sort works on a copy and uses each item's index, so sortedActions follows
                // the stored order rather than the character's list order.
                list.Sort(a => a.index);
                _sortedActions = list.ToArray();
            }
        }

        protected override IEnumerable<object> GetDataSources() {
            yield return _sourceProperty.GetTarget();
        }

        protected override void PrepareData(ref bool changed) {
            // Compared before overwriting, so the caches drop only when a different Character is
            // bound; changed is set every time regardless.
            if(_character != _sourceProperty.Get<Character>()) {
                _actions = _sortedActions = null;
                _parts = null;
            }
            _character = _sourceProperty.Get<Character>();
            changed = true;
        }

        public void Switch() {
            _showActions = !_showActions;
            // Notifies bindings so that the list reads sortedPartsActions again with the other
            // array.
            OnDataChanged();
        }

        /// <summary>
        /// The event is static, so arrangements from any enabled GUIDragNDropList arrive here. The
        /// type of the first item decides which branch runs, and other types are ignored.
        /// </summary>
        private void GUIDragNDropList_ItemsArranged(object[] items) {
            if(items == null || items.Length == 0) {
                return;
            }
            CheckParts();
            CheckActions();
            if(items[0] is BattleActionOrderItem) {
                var battleActions = new List<BattleActionOrderItem>();
                var characterParts = new List<CharacterPart>();
                for(int i = 0; i < items.Length; i++) {
                    var action = items[i] as BattleActionOrderItem;
                    // Each action's index becomes its new position. For example, dragging the
                    // third action to the front gives it index 0 and moves the other two to 1 and
                    // 2. These are the same objects held in _actions.
                    action.index = i;
                    battleActions.Add(action);
                    characterParts.Add(_parts.Where(p => p.info.type == action.partType).FirstOrDefault());
                }
                _sortedActions = battleActions.ToArray();
                _parts = characterParts.ToArray();
            }
            else if(items[0] is CharacterPart) {
                var characterParts = new List<CharacterPart>();
                var battleActions = new List<BattleActionOrderItem>();
                for(int i = 0; i < items.Length; i++) {
                    var part = items[i] as CharacterPart;
                    characterParts.Add(part);
                    // In parts mode the action is found by part type and renumbered to the part's
                    // new position.
                    var action = _sortedActions.Where(a => a.partType == part.info.type).FirstOrDefault();
                    action.index = i;
                    battleActions.Add(action);
                }
                _parts = characterParts.ToArray();
                _sortedActions = battleActions.ToArray();
            }
        }

        public void Rearrange() {
            if(_sortedActions.Length > 0) {
                // GoBack is handed to App.RearrangeActions as its callback; with no actions the
                // request is skipped and the menu loads at once.
                App.instance.RearrangeActions(sortedActions.ToArray(), GoBack);
            }
            else {
                GoBack();
            }
        }

        [UsedImplicitly]
        private void GoBack() {
            if(_backFrame != null) {
                SceneLoader.instance.LoadMenu(_backFrame);
            }
            else {
                SceneLoader.instance.LoadMenu();
            }
        }
    }
}
