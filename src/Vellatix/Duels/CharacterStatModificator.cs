/*
 * Serializable pairing of a stat with a float amount, both marked as not-null meta fields.
 */
using System;

namespace Vellatix.Duels
{
	[Serializable]
	public class CharacterStatModificator
	{
		[NotNullField]
		[DBItemMetaField]
		public CharacterStatInfo stat;

		[NotNullField]
		[DBItemMetaField]
		public float value;

		public CharacterStatModificator(CharacterStatInfo stat, float value)
		{
			this.stat = stat;
			this.value = value;
		}
	}
}
