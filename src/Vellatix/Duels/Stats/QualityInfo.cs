/*
 * Database quality entry whose index defaults to 1.
 */
namespace Vellatix.Duels
{
    public class QualityInfo : DBItem
    {
        [DBItemMetaField]
        public int index = 1;
    }
}
