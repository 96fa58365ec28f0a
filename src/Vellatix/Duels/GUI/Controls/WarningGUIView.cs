/*
 * Shows a Warning item as a popup or frame with an OK action and an optional cancel action. Each
 * action runs the warning's callback and then closes the view.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class WarningGUIView : GUIItemView
    {
        public Warning warning
        {
            get
            {
                return GetItem<Warning>();
            }
        }

        public string warnintText { get { return warning.text; } }

        /// <summary>
        /// Bindings use this to show a cancel option only when the warning has a cancel callback.
        /// </summary>
        public bool hasCancel { get { return warning.onCancel != null; } }

        public void OkAction()
        {
            CommonUtils.SafeInvoke(warning.onOk);
            HidePopup();
        }

        protected override void OnShow()
        {
            base.OnShow();
            // Data is refreshed in both OnShow and Start, so bindings read the current warning.
            OnDataChanged();
        }

        private void Start()
        {
            OnDataChanged();
        }

        /// <summary>
        /// Without a cancel callback, cancelling behaves exactly like OK and runs onOk.
        /// </summary>
        public void CancelAction()
        {
            if (warning.onCancel != null) { CommonUtils.SafeInvoke(warning.onCancel); HidePopup(); }
            else OkAction();
        }

        /// <summary>
        /// Closes through GUIPopups when hosted as a popup, otherwise closes the frame; with
        /// neither component nothing happens.
        /// </summary>
        void HidePopup()
        {
            if (GetComponent<GUIPopup>() != null)
            {
                GUIPopups.instance.Hide(GetComponent<GUIPopup>().info);
            }
            else if (GetComponent<GUIFrame>() != null)
            {
                GetComponent<GUIFrame>().Close();
            }
        }
    }
}
