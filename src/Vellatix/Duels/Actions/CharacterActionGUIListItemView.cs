/*
 * Binds one BattleActionOrderItem in a drag-and-drop list to the profile character's matching part
 * and exposes its icon, name, colours, damage and an experience bar for display. Each property
 * looks the part up again by the item's partType, so values follow the current profile. The
 * experience figures are random and stay fixed for the lifetime of the component. Dropping another
 * entry onto this one rebuilds the list order and passes it back through the list's SetItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vellatix.Binding;
using JetBrains.Annotations;
using UnityEngine;

namespace Vellatix.Duels {
    public class CharacterActionGUIListItemView : GUIItemView {
        /// <summary>
        /// -1 marks a value as not yet rolled; maxExp and exp fill these on first read.
        /// </summary>
        private int _maxExp = -1;
        private int _exp = -1;

        public BattleActionOrderItem action {
            get {
                return GetItem<BattleActionOrderItem>();
            }
        }

        private CharacterPart part {
            get {
                return App.instance.profile.character.PartByType(action.partType);
            }
        }

        public BattleActionInfo info {
            get {
                return part.action.info;
            }
        }

        public CharacterPartInfo partInfo {
            get {
                return part.info;
            }
        }

        public GUISpriteInfo icon {
            get {
                return info.Load<GUISpriteInfo>("Sprite");
            }
        }

        public DamageTypeInfo damageType {
            get {
                // Picks the first DamageTypeInfo whose damageType matches the part's action. If
                // none matches, a random DamageTypeInfo is returned instead, and it can differ on
                // each read.
                return DB.GetItems<DamageTypeInfo>().Where(dti => dti.damageType == part.action.damageType).FirstOrDefault()
                       ?? DB.GetItems<DamageTypeInfo>().RandomItem();
            }
        }

        public Color damageTypeColor {
            get {
                return damageType.color;
            }
        }

        public Color rarityColor {
            get {
                return part.rarity.color;
            }
        }

        public string actionName {
            get {
                return info.title_temp;
            }
        }

        public int maxExp {
            get {
                if(_maxExp < 0) {
                    // The int overload of Random.Range excludes the upper bound, so maxExp is
                    // between 10 and 98.
                    _maxExp = UnityEngine.Random.Range(10, 99);
                }
                return _maxExp;
            }
        }

        public int exp {
            get {
                if(_exp < 0) {
                    // The upper bound is also exclusive here, so exp runs from 0 to maxExp - 1 and
                    // expPercent stays below 1; for example, maxExp 40 gives exp 0..39.
                    _exp = UnityEngine.Random.Range(0, maxExp);
                }
                return _exp;
            }
        }

        public string expString {
            get {
                return String.Format("{0} / {1}", exp, maxExp);
            }
        }

        public float expPercent {
            get {
                return exp * 1f / maxExp;
            }
        }

        public int damageValue {
            get {
                Debug.Log(part);
                Debug.Log(part.action);
                Debug.Log(part.action.affectedStat);
                Debug.Log(part.action.multiplier);
                // Damage is the character's current value of the action's affected stat times the
                // action multiplier, rounded by Mechanics.RoundDamage.
                return Mechanics.RoundDamage(App.instance.profile.character.StatByInfo(part.action.affectedStat).value * part.action.multiplier);
            }
        }

        private GUIListItem listItem {
            get {
                return GetComponent<GUIListItem>();
            }
        }

        [UsedImplicitly]
        private void Start() {
            // Only the first pickable found among the children is hooked; without one, drops onto
            // this entry trigger no reordering.
            var pickable = GetComponentInChildren<GUIDragNDropPickable>();
            if(pickable != null) {
                pickable.PickObject += Pickable_PickObject;
                pickable.DragEnter += Pickable_DragEnter;
            }
        }

        /// <summary>
        /// Moves the dragged entry next to this one. Other entries keep their order and the dragged
        /// one is taken out, then put back after this entry when this entry's index is higher than
        /// its own, or before it when lower. For example, A,B,C,D with A dragged onto C gives
        /// B,C,A,D, and D dragged onto B gives A,D,B,C.
        /// </summary>
        private void Pickable_DragEnter(GUIDragNDropPickable dragObject) {
            if(dragObject == null) {
                return;
            }
            var pickable = dragObject.GetComponent<GUIDragNDropPickable>();
            var container = pickable.container;
            var otherListItem = container.GetComponent<GUIListItem>();
            if(otherListItem == null) {
                Debug.LogError("Other listItem is null", listItem);
                return;
            }
            var list = listItem.list;
            if(listItem.list == null) {
                Debug.LogError("list is null", listItem);
                return;
            }
            if(list.currentListItems == null) {
                Debug.LogError("list.currentListItems is null", listItem);
                return;
            }
            // Snapshot of the non-null items, in currentListItems order, taken before the list is
            // changed.
            var items = list.currentListItems.SelectNotNull().SelectNotNull(i => i.item).ToArray();
            var pickedItem = otherListItem.item;
			int pickedIndex = list.currentListItems.Where(i => i.item == pickedItem).FirstOrDefault().index;
            var newItems = new List<object> ();
            for(int i = 0; i < items.Length; i++) {
                var item = items[i];
				int index = list.currentListItems.Where(itm => itm.item == item).FirstOrDefault().index;
                // Both conditions name the dragged item, which is skipped here and added back only
                // beside this entry.
                if(item == pickedItem || item == otherListItem.item) {
                    continue;
                } else if(item == listItem.item) {
                    if(index > pickedIndex) {
                        newItems.Add(item);
                        newItems.Add(pickedItem);
                    } else if(index < pickedIndex) {
                        newItems.Add(pickedItem);
                        newItems.Add(item);
                    }
                } else {
                    newItems.Add(item);
                }
            }
            list.SetItems(newItems.ToArray());
        }

        private void Pickable_PickObject(GUIDragNDropPickable obj) {}
    }
}
