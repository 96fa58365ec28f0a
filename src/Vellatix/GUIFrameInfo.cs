/*
 * Frame data item, linked by its attribute to the GUIFrame prefab type.
 */
namespace Vellatix
{
    [DBPrefab(typeof(GUIFrame))]
    public class GUIFrameInfo : GUIFormInfo {}
}
