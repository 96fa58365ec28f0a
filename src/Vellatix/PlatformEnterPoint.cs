/*
 * Base for startup steps: Init runs the subclass's OnInit at most once, and progress reports 0 or
 * 1 from done unless overridden.
 */
using Vellatix;
using Vellatix.Duels;
using UnityEngine;

namespace Vellatix
{
    public abstract class PlatformEnterPoint : MonoBehaviour
    {
        public bool started { get; private set; }
        public abstract bool done { get; }
        public virtual float progress { get { return done ? 1 : 0; }}

        public void Init()
        {
            if (started)
                return;
            started = true;

            OnInit();
        }

        protected abstract void OnInit();
    }
}
