/*
 * Vertical fill: the height left uncovered is area height times (1 - progress). Example: height
 * 100, progress 0.3 gives 70.
 */
using UnityEngine;

namespace Vellatix.UI
{
	[ExecuteInEditMode]
	public class GUIProgressBarVertical : GUIProgressBarBase
	{
		[SerializeField] private bool _upToDown;
		
		protected override bool GetBarValue(float progress, out Vector2 offset)
		{
			// Up-to-down moves the bottom edge through offsetMin.y; otherwise the top edge moves
			// down through a negative offsetMax.y.
			if (_upToDown)
			{
				float height = _area.rect.height * (1 - progress);
				offset = _bar.offsetMin;
				offset.y = height;
				
				return true;
			}

			float otherHeight = _area.rect.height * (1 - progress);
			offset = _bar.offsetMax;
			offset.y = -otherHeight; 

			return false;
		}
	}
}
