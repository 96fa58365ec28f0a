/*
 * Base for progress bars: each frame it clamps value to 0..1 and has the subclass's GetBarValue
 * turn it into an edge offset of _bar inside _area, either directly or animated over _duration.
 */
using UnityEngine;
using System.Collections;

namespace Vellatix.UI
{
	[ExecuteInEditMode]
	public abstract class GUIProgressBarBase : MonoBehaviour
	{ 
		[SerializeField] private bool _animated;
		[SerializeField] protected RectTransform _area;
		[SerializeField] protected RectTransform _bar;

		private float _currentValue;
		[SerializeField] private float _duration = 0.2f;

		[Range(0, 1)]
		public float value;

		private void Start()
		{
			StartCoroutine(C_Update());
		}

		private IEnumerator C_Update()
		{
			yield return 0;
		}

		private void Update()
		{
			// Clamps values written through the public field, for example 1.3 becomes 1.
			value = (value > 1) ? 1 : ((value < 0) ? 0 : value);

			// A change over 0.001 from the last target stops any running animation and starts a
			// new one.
			if (_animated && Mathf.Abs(value - _currentValue) > 0.001f)
			{
				StopAllCoroutines();
				StartCoroutine(C_UpdateValue(value));
			}
			else
			{
				UpdateBarValue(value);
			}
		}
		
		private void UpdateBarValue(float progress)
		{
			Vector2 offset;

			// The subclass chooses which edge moves; the returned offset goes to offsetMin on
			// true, offsetMax on false.
			if (GetBarValue(progress, out offset))
				_bar.offsetMin = offset;
			else
				_bar.offsetMax = offset;
		}

		private IEnumerator C_UpdateValue(float toValue)
		{
			float start = Time.time;
			float startValue = _currentValue;
			// The target is stored at once, so the next animation starts from this target rather
			// than from the displayed in-between value. Example: 0.2 to 0.6 over 0.2 s shows 0.4
			// after 0.1 s.
			_currentValue = toValue;

			while (Time.time - start < _duration)
			{
				UpdateBarValue(Mathf.Lerp(startValue, toValue, (Time.time - start)/_duration));
				yield return 0;
			}
			// Sets the exact target after the loop, since the last lerp step may stop short of it.
			UpdateBarValue(toValue);
		}

		protected abstract bool GetBarValue(float progress, out Vector2 offset);
	}
}
