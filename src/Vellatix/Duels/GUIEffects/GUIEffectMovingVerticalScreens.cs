/*
 * Slides its transform vertically across a span measured in screen heights of the parent Canvas.
 * Check runs in both Awake and Start: it recomputes the start and end points from the canvas size
 * and snaps the transform to the start. Progress updates then interpolate between the two points.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    /// <summary>
    /// Effect moving vertical screens.
    /// </summary>
    public class GUIEffectMovingVerticalScreens : GUIEffect
    {
        [SerializeField]
        private int _verticalScreens;

        private Vector3 _startLocalPosition;
        private Vector3 _endLocalPosition;

        private Transform _transform;

        private void Awake()
        {
            Check();
        }

        private void Start()
        {
            Check();
        }

        protected override bool Initialize()
        {
            _transform = transform;

            return true;
        }

        protected override void SetProgress(float percent)
        {
            if (_transform == null)
            {
                // Fetches the transform on first use when Initialize has not run yet, which can
                // happen when Check calls this.
                Initialize();
            }

            _transform.localPosition = MathUtils.FreeLerp(_startLocalPosition, _endLocalPosition, percent);
        }

        private void Check()
        {
            var canvas = GetComponentInParent<Canvas>();

            // With no parent canvas, both points keep their previous values, which are zero at
            // first.
            if (canvas != null)
            {
                var canvasSize = canvas.gameObject.GetComponent<RectTransform>().sizeDelta;

                // A canvas 1080 high with _verticalScreens 3 gives startY 540 and endY 540 +
                // 2×1080 = 2700; values of 0 or 1 both span one screen, giving endY 1620.
                var startY = (int) (canvasSize.y / 2);
                var endY = (int) (startY + (
                                       _verticalScreens <= 1
                                           ? 1
                                           : _verticalScreens - 1) * canvasSize.y
                                   );

                _startLocalPosition = new Vector3(0, startY, 0);
                _endLocalPosition = new Vector3(0, endY, 0);
            }

            SetProgress(0);
        }
    }
}
