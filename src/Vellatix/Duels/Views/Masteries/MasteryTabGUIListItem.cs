/*
 * Tab entry for a mastery that refreshes whenever that mastery's points change, with flags for
 * full and started progress.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    public class MasteryTabGUIListItem : MasteryGUIItemView
    {
        private Mastery _prevMastery;

        protected override void OnUpdateItem()
        {
            base.OnUpdateItem();

            // The handler moves from the previous mastery to the current one, so a rebound tab
            // stops following its old mastery.
            if(_prevMastery != null)
                _prevMastery.OnPreChanged -= OnDataChanged;

            mastery.OnPreChanged += OnDataChanged;
            _prevMastery = mastery;
        }

        public bool isFullyUpgraded { get { return points == maxPoints; } }
        public bool progressStarting { get { return progress > 0; } }
    }
}
