/*
 * Database entry for a stat kind, with a default value and a main-stat flag.
 */
namespace Vellatix.Duels
{
	public class CharacterStatInfo : DBItem
	{
		[DBItemMetaField]
		public int defaultValue;

		[DBItemMetaField]
		public bool isMain;
	}
}
