/*
 * Database item describing one context, whose prefab is a GUIContext.
 */
namespace Vellatix
{
    [DBPrefab(typeof(GUIContext))]
    public class GUIContextInfo : GUIFormInfo {}
}
