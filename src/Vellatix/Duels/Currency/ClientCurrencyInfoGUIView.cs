/*
 * Shows a ClientCurrencyInfo item's value, level and progress, and refreshes when the static
 * Updated event fires for this view's own currency.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class ClientCurrencyInfoGUIView : GUIDBItemView
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            ClientCurrencyInfo.Updated += ClientCurrencyInfo_Updated;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ClientCurrencyInfo.Updated -= ClientCurrencyInfo_Updated;
        }

        protected ClientCurrencyInfo info
        {
            get { return GetItem<ClientCurrencyInfo>(); }
        }

        protected override void OnShow()
        {
            base.OnShow();
            // Forces one refresh on show, since updates fired while the view was disabled were not
            // received.
            ClientCurrencyInfo_Updated(info);
        }

        public int value
        {
            get { return info.value; }
        }

        public int level
        {
            // Shown one higher than stored, so a stored level of 0 displays as 1.
            get { return info.level + 1; }
        }

        public float levelProgress
        {
            // Now 30 of next 120 gives 0.25, while a next of 0 gives Infinity or NaN.
            get { return (float) currentExp/(float) nextLvlExp; }
        }

        public int currentExp
        {
            get { return info.now; }
        }

        public int nextLvlExp
        {
            get { return info.next; }
        }

        private void ClientCurrencyInfo_Updated(ClientCurrencyInfo clientCurrencyInfo)
        {
            // Every currency raises the same static event, so events for other currencies are
            // ignored by comparing references.
            if (clientCurrencyInfo == info)
                OnDataChanged();
        }
    }
}
