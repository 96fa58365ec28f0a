/*
 * An editor-created asset describing how a status mechanic acts. It holds a battle value type and
 * a damage type that defaults to Physical, both marked as meta fields. It also has title and
 * description text fields.
 */
using UnityEngine;

namespace Vellatix.Duels {
	[CreateAssetMenu(menuName = "Duels infos/Statuses/Status mechanic", fileName = "StatusMechanicInfo.asset")]
	public class StatusMechanicInfo : DBItem {
		[DBItemMetaField]
		public BattleValueType type;

		[Header("Temp")] public string title_temp;
		public string description_temp;

		[Header("Damage")]
		[DBItemMetaField] public DamageType damageType = DamageType.Physical;
	}
}
