/*
 * Popup view for one profile action, exposing bindable text and flags built from the action and
 * its info. While enabled, it follows Profile.OnActionChanged so that a replaced action swaps in
 * its successor.
 */
using UnityEngine;

namespace Vellatix.Duels
{
	public class ProfileActionGUIPopupItemView : ProfileActionGUIItemView {
		public string title {
			get {
				return info.title_temp;
			}
		}
		public CharacterStatInfo affectedStatInfo {
			get {
				return action.affectedStat;
			}
		}
		public string multiplierString {
			get {
				// The multiplier is shown as a percentage, so 1.5 gives "150". With the "#" format
				// a zero multiplier gives an empty string.
				return (action.multiplier * 100).ToString("#");
			}
		}
		public string valueDescription {
			get {
				if (action.info.type == BattleValueType.Offensive) {
					return DamageTypeInfo.ByDamageType(action.damageType).title_temp + " damage";
				} else {
					return "heal";
				}
			}
		}
		public bool isUpgradable {
			get {
				// The action can be upgraded once the held amount reaches the next level's
				// requirement from the base view.
				return amount >= nextLvl;
			}
		}
		public bool isOffensive {
			get {
				return action.info.type == BattleValueType.Offensive;
			}
		}
		protected override void OnEnable () {
			base.OnEnable();
			Profile.OnActionChanged += Profile_OnActionChanged;
		}
		protected override void OnDisable() {
			base.OnDisable();
			Profile.OnActionChanged -= Profile_OnActionChanged;
		}
		void Profile_OnActionChanged (ProfileAction originAction, ProfileAction newAction) {
			// The view reacts only when its own action was replaced, and then rebinds to the new
			// one.
			if (originAction == action) {
				SetAction(newAction);
				OnDataChanged();
			}
		}
		public void LevelUp () {
			App.instance.ActionLevelUp(action);
		}
	}
}
