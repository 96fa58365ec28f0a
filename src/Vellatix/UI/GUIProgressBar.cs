/*
 * Horizontal fill: the width left uncovered is the area width times (1 - progress). Example: width
 * 200, progress 0.25 gives 150, so left-to-right sets offsetMax.x to -150, and right-to-left sets
 * offsetMin.x to 150.
 */
using UnityEngine;
using System.Collections;

namespace Vellatix.UI
{	
	[ExecuteInEditMode]
	public class GUIProgressBar : GUIProgressBarBase
	{ 
		[SerializeField] private bool _rightToLeft;

		private void Start()
		{
			StartCoroutine(C_Update());
		}

		private IEnumerator C_Update()
		{
			yield return 0;
		}
		
		protected override bool GetBarValue(float progress, out Vector2 offset)
		{
			// Returning true makes the base write offsetMin; false makes it write offsetMax.
			if (_rightToLeft)
			{
				float width = _area.rect.width * (1 - progress);
				offset = _bar.offsetMin;
				offset.x = width;

				return true;
			}

			float otherWidth = _area.rect.width * (1 - progress);
			offset = _bar.offsetMax;
			offset.x = -otherWidth; 

			return false;
		}
	}
}
