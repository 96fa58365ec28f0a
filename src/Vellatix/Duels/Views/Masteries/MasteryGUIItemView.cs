/*
 * Base item view for a mastery bound through GetItem, exposing its values for display and moving
 * points one step at a time. Increment and Decrement keep the mastery and the shared pool on
 * MasteriesGUIView in step: a point added to the mastery is taken from the pool, and a removed
 * point goes back. ChangePoints turns a target value into repeated single steps. _prevPoints holds
 * the last known value so that a call with an unchanged target returns early.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    public class MasteryGUIItemView : GUIItemView
    {
        private int _prevPoints;

        protected Mastery mastery { get { return this.GetItem<Mastery>(); } }

        #region view

        public MasteryInfo info { get { return mastery.info; } }
        public DamageTypeInfo damageTypeInfo { get { return mastery.damageTypeInfo; } }
        public int points { get { return mastery.points; } }
        public int maxPoints { get { return mastery.maxPoints; } }
        /// <summary>
        /// multiplierPerPoint 5 and 4 points give 20.
        /// </summary>
        public int damageMultiplier { get { return mastery.multiplierPerPoint * points; } }
        /// <summary>
        /// 3 of 20 points gives 0.15. A maxPoints of 0 gives a non-finite float.
        /// </summary>
        public float progress { get { return points / (float)maxPoints; } }
        public string title { get { return damageTypeInfo.title_temp; } }
        public bool incrementAvailable { get { return MasteriesGUIView.instance.freeMasteryPointAmount > 0; } }
        /// <summary>
        /// True only from 2 points upward.
        /// </summary>
        public bool decrementAvailable { get { return points > 1; } }

        protected override void OnUpdateItem()
        {
            base.OnUpdateItem();
            // Rebinding or refreshing resets the baseline to the mastery's current points.
            _prevPoints = mastery.points;
        }

        public int maxPossible
        {
            // Caps points plus the free pool at maxPoints. Points 12 with 5 free gives 17, and
            // with 10 free gives 20.
            get { return MasteriesGUIView.instance.freeMasteryPointAmount + points > maxPoints ? maxPoints : MasteriesGUIView.instance.freeMasteryPointAmount + points; }
        }

        public void Increment()
        {
            // The step is taken only when the mastery is below its cap and the pool has a point,
            // so repeated calls stop silently at either limit.
            if(points < maxPoints && MasteriesGUIView.instance.freeMasteryPointAmount > 0)
            {
                mastery.Increment();
                MasteriesGUIView.instance.Increment();
                _prevPoints = mastery.points;
                OnBehaviourUpdated();
            }
        }

        public void Decrement()
        {
            if(points > 0)
            {
                mastery.Decrement();
                MasteriesGUIView.instance.Decrement();
                _prevPoints = mastery.points;
                OnBehaviourUpdated();
            }
        }

        /// <summary>
        /// The direction comes from _prevPoints, but the count comes from current points. For
        /// example, 3 points with target 7 makes four Increment calls, each of which may stop short
        /// at the cap or when the pool is empty.
        /// </summary>
        public void ChangePoints(int newPoints)
        {
            if (newPoints == _prevPoints)
                return;

            if (_prevPoints > newPoints)
            {
                int count = points - newPoints;
                for (int i = 0; i < count; i++)
                    Decrement();
            }
            else
            {
                int count = newPoints - points;
                for (int i = 0; i < count; i++)
                    Increment();
            }
        }

        #endregion
    }
}
