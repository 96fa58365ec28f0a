/*
 * Sizes this RectTransform every frame, in the editor too, from the nearest Canvas found by
 * GetComponentInParent, which also checks this object itself: canvas size times the percent plus
 * the additional amount on each axis.
 */
using UnityEngine;

namespace Vellatix.Duels
{	
	[ExecuteInEditMode]
	public class GUIScreenSize : MonoBehaviour
	{
		[SerializeField] private int _widthAdditional;
		[SerializeField] private int _heightAdditional;
		[SerializeField] private float _widthPercent = 1;
		[SerializeField] private float _heightPercent = 1;

		public float widthPercent {
			get { return _widthPercent; }
			set { _widthPercent = value; }
		}

		public float heightPercent {
			get { return _heightPercent; }
			set { _heightPercent = value; }
		}

		public int widthAdditional {
			get { return _widthAdditional; }
			set { _widthAdditional = value; }
		}

		public int heightAdditional {
			get { return _heightAdditional; }
			set { _heightAdditional = value; }
		}

		void Update()
		{
			RectTransform rectTransform = transform as RectTransform;
			Canvas canvas = GetComponentInParent<Canvas>();

			if (rectTransform != null && canvas != null) {
				Vector2 size = canvas.gameObject.GetComponent<RectTransform>().sizeDelta;
				// Example: a canvas sizeDelta of 1080x1920 with widthPercent 0.5 and
				// widthAdditional 20 gives width 560; heights work the same way. sizeDelta matches
				// the real size only when the anchors coincide.
				rectTransform.sizeDelta = new Vector2(size.x * _widthPercent + _widthAdditional, size.y * _heightPercent + _heightAdditional);
			}
		}
	}
}
