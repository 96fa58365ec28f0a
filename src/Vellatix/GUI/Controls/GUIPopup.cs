/*
 * Defines the popup form, which closes with Force by default, and its data record, which holds the
 * popup's layer and two flags: whether it must stay on screen and whether it can be stored.
 */
using Vellatix;

namespace Vellatix
{
    public class GUIPopup : GUIForm<GUIPopupInfo>
    {
        protected override ShowOptions GetDefaultCloseOptions()
        {
            return ShowOptions.Force;
        }
    }

    [DBPrefab(typeof(GUIPopup))]
    public class GUIPopupInfo : GUIFormInfo
    {
        public GUILayerInfo layer;
        public bool forceStayOnScreen = false;
        public bool canBeStored = false;
    }
}
