/*
 * Exposes a bound ProfileActionBase to list-item GUI bindings: its info, icon sprite, damage type
 * entry and colour, amount and title. Each getter reads the bound item again.
 */
using System.Linq;
using Vellatix.Json;
using UnityEngine;

namespace Vellatix.Duels
{
	public class ProfileActionBaseGUIListItemView : GUIItemView
	{
		public ProfileActionBase baseAction
		{
			get { return GetItem<ProfileActionBase>(); }
		}

		public BattleActionInfo info
		{
			get { return baseAction.info; }
		}

		public GUISpriteInfo icon
		{
			get { return DBUtils.Load<GUISpriteInfo>(info, "Sprite"); }
		}

		public DamageTypeInfo damageType
		{
			// Uses the DamageTypeInfo whose type matches the action. If none matches, it falls
			// back to RandomItem() over all entries, so the colour can differ between reads.
			get { return DB.GetItems<DamageTypeInfo>().Where(dti => dti.damageType == info.damageType).FirstOrDefault() ?? DB.GetItems<DamageTypeInfo>().RandomItem(); }
		}

		public Color damageTypeColor
		{
			get { return damageType.color; }
		}

		public int amount
		{
			get { return baseAction.amount; }
		}

		public string actionName
		{
			get { return info.title_temp; }
		}
	}
}
