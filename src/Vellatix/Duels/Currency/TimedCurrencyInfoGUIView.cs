/*
 * GUI view of a TimedCurrencyInfo that exposes the value, the maximum, whether it is full and the
 * seconds left. It refreshes through OnDataChanged each time SyncController raises Synchronized
 * while the view is enabled.
 */
using UnityEngine;


namespace Vellatix.Duels
{
	public class TimedCurrencyInfoGUIView : GUIDBItemView
	{
        protected override void OnEnable()
        {
            base.OnEnable();
			SyncController.Synchronized += SyncController_Synchronized;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
			SyncController.Synchronized -= SyncController_Synchronized;
        }

        private void SyncController_Synchronized()
        {
			OnDataChanged();
        }

        protected TimedCurrencyInfo info
		{
			get { return GetItem<TimedCurrencyInfo>(); }
		}

		public int value
		{
			get { return info.value; }
		}

        public int maxValue
        {
            get { return info.maxValue; }
        }

        public bool isMax
        {
            // Reaching or passing the maximum counts as full, so a value above the cap also gives
            // true.
            get { return value >= maxValue; }
        }

        public float timeLeft
        {
            get { return info.timeLeft; }
        }
    }
}
