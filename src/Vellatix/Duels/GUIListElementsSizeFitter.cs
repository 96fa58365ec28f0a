/*
 * Whenever children are added, removed or reordered, sets every RectTransform child's sizeDelta to
 * one configured size; this also runs in edit mode.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    [ExecuteInEditMode]
    public class GUIListElementsSizeFitter : MonoBehaviour
    {
        [SerializeField]
        private Vector2 _requiredSize;
        private void OnTransformChildrenChanged()
        {
            foreach (Transform item in base.transform.GetChildren())
            {
                RectTransform rt = item as RectTransform;
                if (rt != null)
                {
                    rt.sizeDelta = _requiredSize;
                }
            }
        }
    }
}
