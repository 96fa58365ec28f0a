/*
 * Lifecycle of a GUI module element: none, showing, hiding or ready.
 */
namespace Vellatix
{
    public enum GUIModuleState
    {
        None,
        Showing,
        Hiding,
        Ready
    }
}
