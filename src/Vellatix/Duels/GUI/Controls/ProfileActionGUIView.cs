/*
 * A list entry's view of one profile action. Every property is computed on each read from the item
 * held by the base view, mostly through the action's battle info. Nothing is cached, so a changed
 * item shows on the next read.
 */
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
	public class ProfileActionGUIView : GUIItemView
	{
		public ProfileAction action { get { return GetItem<ProfileAction>(); } }
		public BattleActionInfo info { get { return action.info; } }
		
		public DamageType damageType { get { return info.damageType; } }
		
		public string damageTypeTitle { get { return DBUtils.GetTitle(DamageTypeInfo.ByDamageType(info.damageType)); } }
		/// <summary>
		/// Scans every DamageTypeInfo and takes the first whose damageType matches, or null if none
		/// does.
		/// </summary>
		public DamageTypeInfo damageTypeInfo { get { return DB.GetItems<DamageTypeInfo>().Where(d => d.damageType == damageType).FirstOrDefault(); } }
		
		public Color damageTypeColor { get { return damageTypeInfo.color; } }
	
		public string title { get { return DBUtils.GetTitle(info); } }
		
		/// <summary>
		/// Multiplier shown as a percentage; for example, 1.25 becomes 125.
		/// </summary>
		public float valuePercent { get { return action.multiplier * 100; } }
		
		public CharacterStatInfo affectedStatInfo { get { return info.affectedStat; } }
		
		/// <summary>
		/// Any type other than Offensive is labelled as a heal.
		/// </summary>
		public string valueType { get { return info.type == BattleValueType.Offensive ? "Damage" : "Heal"; } }
		
	}
}
