/*
 * Shows the configured frame through the GUIFrames singleton as soon as this object awakes.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class GUIFrameInvoker : MonoBehaviour
    {
        [SerializeField]
        private GUIFrameInfo _frameToInvoke;

        private void Awake()
        {
            GUIFrames.instance.Show(_frameToInvoke);
        }
    }
}
