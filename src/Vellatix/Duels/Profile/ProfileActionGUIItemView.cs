/*
 * Extends the list item view with data for a full ProfileAction: level, next level, progress and
 * damage value. The action is cached lazily from the bound item, and the cache is cleared on each
 * item update.
 */
using Vellatix.Json;
using UnityEngine;

namespace Vellatix.Duels
{
	public class ProfileActionGUIItemView : ProfileActionBaseGUIListItemView
	{
		public ProfileActionGUIItemView() { }

		private ProfileAction _action;

		public ProfileAction action
		{
			get
			{
				if (_action == null)
				{
					// If the bound item is not a ProfileAction, the cast gives null, the cache
					// stays empty, and the next read tries again.
					SetAction(baseAction as ProfileAction);
				}
				return _action;
			}
		}

		public int damageValue
		{
			get
			{
                var stat = App.instance.profile.character.StatByInfo(action.affectedStat);
                if (stat == null)
                    return 0;

				// Stat value times the action multiplier, rounded by Mechanics; for example, 40
				// with 1.5 gives RoundDamage(60). Returns 0 when the character lacks the stat.
				return Mechanics.RoundDamage(App.instance.profile.character.StatByInfo(action.affectedStat).value * action.multiplier);
			}
		}

		public int lvl
		{
			get { return action.lvl; }
		}

		public int nextLvl
		{
			get { return action.nextLvl; }
		}

		public float nextLvlProgress
		{
			// amount divided by nextLvl as a float, so 5 of 10 gives 0.5; a nextLvl of 0 yields
			// Infinity or NaN.
			get { return (float)amount / nextLvl; }
		}

		protected void SetAction(ProfileAction action)
		{
			_action = action;
		}

		protected override void OnUpdateItem()
		{
			_action = null;
		}
	}
}
