/*
 * Database item giving each damage type a color. ByDamageType scans every item and returns the
 * first match, or null if none matches.
 */
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels {
	public class DamageTypeInfo : DBItem {
		[SerializeField]
		private DamageType _damageType;
		public DamageType damageType { get { return _damageType; } }

		[SerializeField]
		private Color _color;
		public Color color { get { return _color; } }

		[Header("Temp")]
		public string title_temp;

		public static DamageTypeInfo ByDamageType(DamageType damageType) {
			return DB.GetItems<DamageTypeInfo>().Where(d => d.damageType == damageType).FirstOrDefault();
		}
	}
}
