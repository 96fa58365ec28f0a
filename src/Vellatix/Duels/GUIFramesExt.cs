/*
 * While enabled, listens for frames being shown, and after each one logs the rect of every
 * RectTransform child of this object at error level.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class GUIFramesExt : MonoBehaviour
    {
        private void OnEnable()
        {
            GUIModule<GUIFrameInfo>.afterShow += OnAfterShow;
        }

        private void OnDisable()
        {
            GUIModule<GUIFrameInfo>.afterShow -= OnAfterShow;
        }

        private void OnAfterShow(GUIFrameInfo frameInfo)
        {
            for (var i = 0; i < transform.childCount; ++i)
            {
                // Children that are not RectTransforms are skipped.
                var rt = transform.GetChild(i) as RectTransform;
                if (rt != null)
                {
                    Debug.LogError(rt.rect);
                }
            }
        }
    }
}
