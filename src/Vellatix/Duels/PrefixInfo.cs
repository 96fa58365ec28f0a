/*
 * Database item for a prefix: damage type, multiplier and status info as meta fields, plus a
 * temporary title.
 */
using UnityEngine;

namespace Vellatix.Duels
{
	public class PrefixInfo : DBItem
	{
		[DBItemMetaField]
		public DamageType damageType;
		[DBItemMetaField]
		public float multiplier;
		[DBItemMetaField]
		public StatusInfo statusInfo;
		[Header("Temp")]
		public string title_temp;
	}
}
