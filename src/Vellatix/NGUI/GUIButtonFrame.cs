/*
 * Frame button that shows the target frame on click, passing argument values read from its
 * property delegates. It does nothing while GUIFrames is mid-transition or when the frame is
 * already shown.
 */
using System.Linq;
using Vellatix;
using UnityEngine;

namespace Vellatix.NGUI
{
    public class GUIButtonFrame : MonoBehaviour
    {
        public GUIFrameInfo target;
        public bool immediate = false;
        public PropertyDelegate[] propeties;

        void Awake ()
        {
            // A null array becomes empty, so Show can always turn it into an argument list.
            propeties = propeties ?? new PropertyDelegate[0];
            propeties.ForEach(p => p.Initialize<object>());
        }

        void OnClick ()
        {
            Show();
        }

        public void Show ()
        {
            var frames = GUIFrames.instance;
            if (frames.InProcess())
            {
                Debug.Log("Some frame already showing");
                return;
            }
            if(frames.IsShowed(target)) {
                Debug.Log(target + " already showed");
                return;
            }
            // Immediate mode combines Immediate and Force; otherwise no options are passed.
            frames.Show(target, immediate ? ShowOptions.Immediate | ShowOptions.Force : ShowOptions.None,
                propeties.Select(p => p.Get<object>()).ToArray());
        }
    }
}
