/*
 * A status asset created from the editor menu, holding a mechanic, quality, multiplier and
 * duration. Every field is marked as both a meta field and a not-null field.
 */
using UnityEngine;

namespace Vellatix.Duels {

	[CreateAssetMenu(menuName = "Duels infos/Statuses/Status", fileName = "StatusInfo.asset")]
	public class StatusInfo : DBItem {
		[DBItemMetaField, NotNullField] public StatusMechanicInfo mechanic;
		[DBItemMetaField, NotNullField] public QualityInfo quality;
		[DBItemMetaField, NotNullField] public float multiplier;
		[DBItemMetaField, NotNullField] public int duration;
	}
}
