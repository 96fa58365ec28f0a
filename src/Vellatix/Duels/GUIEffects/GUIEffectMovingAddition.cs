using UnityEngine;

namespace Vellatix.Duels
{
    /// <summary>
    /// Set a new parameters to the given moving-effect localPosition properties 
    /// based on the transforms state.
    /// Used for the prototype effect here.
    /// </summary>
    [RequireComponent(typeof(GUIEffectMoving))]
    public class GUIEffectMovingAddition : MonoBehaviour
    {
        private void Start()
        {
            var effectMoving = GetComponent<GUIEffectMoving>();
            var thisRect = transform as RectTransform;

            // Keeps the effect's x values and start z but takes y from this object, so the path
            // stays level at its placed height.
            effectMoving.UpdatePositions(
                new Vector3(effectMoving.startLocalPosition.x, thisRect.localPosition.y, effectMoving.startLocalPosition.z),
                new Vector3(effectMoving.endLocalPosition.x, thisRect.localPosition.y, effectMoving.startLocalPosition.z)
                );
        }
    }
}
