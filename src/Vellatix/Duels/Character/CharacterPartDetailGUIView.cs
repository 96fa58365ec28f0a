/*
 * Detail card for one CharacterPart. It shows the part's title, type, stat bonus, rarity, quality,
 * action and damage, its modifiers, and how it compares with the profile character's part of the
 * same type. G_Apply sends the part's id to App.ApplyCrate, and Select raises the static Selected
 * event for listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vellatix.Binding;
using JetBrains.Annotations;
using UnityEngine;

namespace Vellatix.Duels {
    public class CharacterPartDetailGUIView : GUIItemView {
        /// <summary>
        /// Static, so subscribers hear selections from every detail view.
        /// </summary>
        public static event Action<CharacterPart> Selected;

        public virtual CharacterPart part {
            get {
                return GetItem<CharacterPart>();
            }
        }

        public CharacterPartInfo info {
            get {
                return part.info;
            }
        }

        public CharacterPartTypeInfo typeInfo {
            get {
                return info != null ? info.type : null;
            }
        }

        public string statValue {
            get {
                return String.Format("+{0}", part.statValue);
            }
        }

        public int partStatValue {
            get {
                return part.statValue;
            }
        }

        public CharacterStatInfo statInfo {
            get {
                return part.statInfo;
            }
        }

        public string rarityString {
            get {
                // Only the first letter of the rarity name is shown.
                return part.rarity.name.Substring(0, 1);
            }
        }

        public Color rarityColor {
            get {
                return part.rarity.color;
            }
        }

        public int qualityIndex {
            get {
                // The quality index is shown one-based, so index 0 displays as 1.
                return part.quality.index + 1;
            }
        }

        public string name {
            get {
                return info != null ? info.GetTitle() : "<UNKNOWN>";
            }
        }

        public string typeName {
            get {
                return typeInfo != null ? typeInfo.GetTitle() : "<UNKNOWN>";
            }
        }

        public BattleActionInfo actionInfo {
            get {
                return part.action.info;
            }
        }

        public string actionName {
            get {
                return part.action.info.GetTitle();
            }
        }

        public string actionValue {
            get {
                // Multiplier times the character's current stat value, without rounding; for
                // example, 1.5 with a stat of 20 shows "30 DMG".
                return String.Format("{0} DMG", part.action.multiplier * App.instance.profile.character.StatByInfo(part.action.affectedStat).value);
            }
        }

        public string actionString {
            get {
                return part.action.info.GetTitle();
            }
        }

        public bool isBetter {
            get {
                // A positive CompareTo against the character's current part of the same type
                // counts as better; a part without info is never better.
                return part.info != null ? part.CompareTo(App.instance.profile.character.PartByType(part.info.type)) > 0 : false;
            }
        }

        public string compareValueDelta {
            get {
                // The same comparison result, formatted by FormatDelta; it is 0 when the part has
                // no info.
                return (part.info != null ? part.CompareTo(App.instance.profile.character.PartByType(part.info.type)) : 0).FormatDelta();
            }
        }

        public bool canApply {
            get {
                return part.info != null;
            }
        }

        public List<object> allModifiers {
            get {
                var list = new List<object>();
                list.AddRange(part.resistances);
                list.AddRange(part.battleResultModifiers);
                return list;
            }
        }

        public List<object> allModifiersWithEmpties {
            get {
                var list = allModifiers;
                // Pads the list to five entries with plain objects as blanks. With five or more
                // modifiers, count is zero or negative and nothing is added.
                int count = 5 - allModifiers.Count;
                for(int i = 0; i < count; i++) {
                    list.Add(new object());
                }
                // Blanks get key -1 and modifiers get 1, so the sort puts blanks first and Reverse
                // then moves them to the end. For example, two resistances and one result modifier
                // give three modifiers followed by two blanks.
                list.Sort(o => {
                    return !(o is BattleResultModificator) && !(o is ResistanceAffix)
                    ? -1
                    : 1;
                });
                list.Reverse();
                return list;
            }
        }

        public void G_Apply() {
            App.instance.ApplyCrate(part.id);
        }

        public void Select() {
            CommonUtils.SafeInvoke(Selected, part);
        }
    }
}
