/*
 * Form type that the context module instantiates, typed by GUIContextInfo.
 */
namespace Vellatix
{
    public class GUIContext : GUIForm<GUIContextInfo> {}
}
