/*
 * Sets the RectTransform's vertical pivot from a 0..1 value, optionally inverted and then clamped.
 */
using UnityEngine;

namespace Vellatix.Duels
{
	public class GUIRectTransformVerticalPosition : MonoBehaviour
	{
		[SerializeField] private bool _inverse = false;
		[SerializeField] private float _min = 0;
		[SerializeField] private float _max = 1;
		
		public void SetPosition (float value) {

			value = !_inverse ? value : 1 - value;
			// Inversion comes before clamping. Example: _inverse on, value 0.2 becomes 0.8; with
			// _max 0.5 the pivot y becomes 0.5. The pivot x is kept, and a plain Transform is left
			// unchanged.
			value = value < _min ? _min : value > _max ? _max : value;

			var transformTarget = transform as RectTransform;


			if (transformTarget != null) {
				transformTarget.pivot = new Vector2(transformTarget.pivot.x, value);
			}
			
		}
	}
}
