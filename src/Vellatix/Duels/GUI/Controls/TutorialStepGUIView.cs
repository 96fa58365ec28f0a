/*
 * Shows a tutorial text step as a popup or frame and keeps itself drawn above other popups. To do
 * so it moves to the end of its parent on show and again after any popup is shown. Completing the
 * step closes the view first and then reports the step to the LocalTutorialController.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class TutorialStepGUIView : GUIItemView
    {
        [SerializeField] private LocalTutorialFrameTextStepInfo _step;

        public LocalTutorialFrameTextStepInfo step
        {
            get
            {
                // Copies the current item into the serialized field on each read.
                _step = GetItem<LocalTutorialFrameTextStepInfo>();
                return GetItem<LocalTutorialFrameTextStepInfo>();
            }
        }

        /// <summary>
        /// Asks the tutorial controller for the frame tutorial matching this step; this is computed
        /// on every read.
        /// </summary>
        public LocalFrameTutorial frameTutorial { get { return Singleton<LocalTutorialController>.instance.CheckFrameTutorial(step); } }

        public string tutorialText {
            get {
                // Turns literal backslash-n sequences in the step text into real line breaks.
                return step.line.Replace("\\n", "\n");
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Subscribed only while enabled, so popups shown while this view is disabled do not
            // reorder it.
            GUIPopups.afterShow += GUIPopups_afterShow;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            GUIPopups.afterShow -= GUIPopups_afterShow;
        }

        private void GUIPopups_afterShow(GUIPopupInfo obj)
        {
            FixSiblings();
        }

        protected override void OnShow()
        {
            base.OnShow();
            OnDataChanged();
            FixSiblings();
        }

        private void Start()
        {
            OnDataChanged();

        }

        private void FixSiblings()
        {
            // An index past the last child moves the view to the end of its siblings, so it draws
            // over them.
            transform.SetSiblingIndex(transform.parent.childCount + 1);
        }
        public void CompleteStep()
        {
            // The popup or frame is closed before the controller is told the step is done.
            HidePopup();
            Singleton<LocalTutorialController>.instance.CompleteStep(step);
        }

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
