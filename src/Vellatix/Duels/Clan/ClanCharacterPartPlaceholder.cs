/*
 * Stands in for a clan storage slot that holds no part. The slot is either empty or locked until
 * lvlToUnlock, and its index is fixed at 0.
 */
namespace Vellatix.Duels
{
    public class ClanCharacterPartPlaceholder : IClanStorageContent
    {
        public ClanCharacterPartPlaceholder(bool isEmpty, int lvlToUnlock)
        {
            this.lvlToUnlock = lvlToUnlock;
            this.isEmpty = isEmpty;
        }

        public int lvlToUnlock { get; private set; }
        public bool isEmpty { get; private set; }

        public int index
        {
            get { return 0; }
        }
    }
}
