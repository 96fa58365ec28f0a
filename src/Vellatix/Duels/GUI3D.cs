/*
 * Sizes its canvas to the screen on start, and each frame after that gives the canvas the main
 * camera as its world camera whenever none is set.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    [RequireComponent(typeof(Canvas))]
    public class GUI3D : Singleton<GUI3D>
    {
        private Canvas _canvas;

        protected override GUI3D GetThis()
        {
            return this;
        }

        private void Start()
        {
            _canvas = GetComponent<Canvas>();

            GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        }

        private void Update()
        {
            // _canvas stays null until Start runs, so any earlier Update does nothing.
            if (_canvas == null)
            {
                return;
            }

            if (_canvas.worldCamera == null)
            {
                _canvas.worldCamera = Camera.main;
            }
        }
    }
}
