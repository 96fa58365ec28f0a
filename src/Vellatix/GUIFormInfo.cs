/*
 * Base database item for GUI forms, carrying one boolean pool setting.
 */
namespace Vellatix
{
    public class GUIFormInfo : DBItem
    {
        public bool pool;
    }
}
