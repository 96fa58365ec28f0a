/*
 * Base class for GUI behaviours that act as data sources; OnBehaviourUpdated pushes changes to the
 * receivers.
 */
using Vellatix.Binding;
using UnityEngine;

namespace Vellatix
{
    public abstract class GUIBehaviour : DataSource
    {
        protected GUIBehaviour()
        {
        }

        protected virtual void OnBehaviourUpdated()
        {
            this.UpdateReceivers();
        }
    }
}
