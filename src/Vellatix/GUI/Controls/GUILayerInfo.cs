/*
 * Database item type for GUI layers, adding nothing to DBItem.
 */
namespace Vellatix
{
    public class GUILayerInfo : DBItem {}
}
