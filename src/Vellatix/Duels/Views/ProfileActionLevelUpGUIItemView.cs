/*
 * Feeds the level-up screen, which compares one action before and after leveling. The view reads a
 * ProfileActionLevelUpContainer from its bound item and exposes paired before/after values. Text,
 * damage type and stat come from the before action. Damage numbers use the player's current stats.
 */
using UnityEngine;
using System.Linq;

namespace Vellatix.Duels
{
	public class ProfileActionLevelUpContainer {
		public ProfileAction before;
		public ProfileAction after;
		public ProfileActionLevelUpContainer (ProfileAction before, ProfileAction after) {
			this.before = before;
			this.after = after;
		}
	}
	public class ProfileActionLevelUpGUIItemView : GUIItemView {
		private ProfileActionLevelUpContainer container {
			get {
				return GetItem<ProfileActionLevelUpContainer>();
			}
		}
		public BattleActionInfo info {
			get {
				return container.before.info;
			}
		}
		public string title {
			get {
				return info.title_temp;
			}
		}
		public DamageTypeInfo damageType {
			get {
				// The before action's damage type is matched against the DB entries. If none
				// matches, a random DamageTypeInfo is used, so the colour may not belong to the
				// action.
				return DB.GetItems<DamageTypeInfo>().Where(dti => dti.damageType == container.before.damageType).FirstOrDefault() ?? DB.GetItems<DamageTypeInfo>().RandomItem();
			}
		}
		public CharacterStatInfo affectedStatInfo {
			get {
				return container.before.affectedStat;
			}
		}
		public string multiplierBeforeString {
			get {
				return (container.before.multiplier * 100).ToString("#");
			}
		}
		public string multiplierAfterString {
			get {
				return (container.after.multiplier * 100).ToString("#");
			}
		}
		public int damageValueBefore {
			get {
				var stat = App.instance.profile.character.StatByInfo(container.before.affectedStat).value;
				// The damage is the current stat value times the multiplier, rounded by Mechanics.
				// For example, a stat of 40 and a multiplier of 1.25 gives 50 before rounding.
				return Mechanics.RoundDamage(stat*container.before.multiplier);
			}
		}
		public int damageValueAfter {
			get {
				// This uses the after action's own affected stat, so a level-up that changes the
				// stat is compared against the new stat.
				var stat = App.instance.profile.character.StatByInfo(container.after.affectedStat).value;
				return Mechanics.RoundDamage(stat*container.after.multiplier);
			}
		}
		public string valueDescription {
			get {
				if (container.before.info.type == BattleValueType.Offensive) {
					return DamageTypeInfo.ByDamageType(container.before.damageType).title_temp + " damage";
				} else {
					return "heal";
				}
			}
		}
		public bool isOffensive {
			get {
				return container.before.info.type == BattleValueType.Offensive;
			}
		}
		public Color damageTypeColor {
			get {
				// Depends on damageType, so it falls back to a random type's colour when no type
				// matches.
				return damageType.color;
			}
		}
		public void Skip () {
			// Skipping only hides the screen; the level-up itself is not reversed.
			GUIGame.instance.HideActionLevelUp();
		}
	}
}
