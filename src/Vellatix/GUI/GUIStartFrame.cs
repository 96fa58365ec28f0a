/*
 * On Start, shows the configured frame unless GUIFrames already has it in the stack. When checking
 * is on, each scene-ready event re-checks a GUIStartFrame found with FindObjectOfType, which may
 * be another instance. If that frame is neither showing nor stacked, the whole stack is cleared
 * and the frame is shown immediately.
 */
using UnityEngine;

namespace Vellatix
{
    public class GUIStartFrame : MonoBehaviour
    {
        #region Fields

        public GUIFrameInfo frameInfo;
        public bool checking;
        public bool immediate = true;

        #endregion

        #region Unity

        void Start()
        {
            var frames = GUIFrames.instance;
            if (frameInfo != null && !frames.ContainsInStack(frameInfo))
            {
                frames.Show(frameInfo, immediate ? ShowOptions.ForceImmediate : ShowOptions.None);
            }
        }

        void OnEnable()
        {
            // Pairing this with OnDisable means a disabled component receives no scene-ready
            // callbacks.
            Scenes.SceneReady += OnSceneReady;
        }

        void OnDisable()
        {
            Scenes.SceneReady -= OnSceneReady;
        }

        void OnSceneReady()
        {
            if (!checking)
                return;

            var startFrame = FindObjectOfType<GUIStartFrame>();
            if (startFrame == null)
                return;

            var frameInfo = startFrame.frameInfo;
            var frames = GUIFrames.instance;
            if (frames.IsShowed(frameInfo) || frames.ContainsInStack(frameInfo))
                return;

            Debug.LogError("Restrore start frame");
            frames.ClearStack();
            frames.Show(frameInfo, ShowOptions.ForceImmediate);
        }

        #endregion
    }
}
