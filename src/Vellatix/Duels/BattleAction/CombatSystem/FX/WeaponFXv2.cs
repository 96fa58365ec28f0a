/*
 * Places its object under a given parent with fixed local offsets, and it also runs in edit mode.
 */
using UnityEngine;

namespace Vellatix.Duels
{ // attach WeaponFX to weapon objects in battle scene

	[ExecuteInEditMode]
	public class WeaponFXv2 : MonoBehaviour
	{
		[SerializeField] Vector3 _offsetPosition;
		[SerializeField] Vector3 _offsetRotation;
		[SerializeField] Vector3 _offsetScale;

		public void Setup(Transform parent)
		{
			transform.parent = parent;
			TransformUtils.ResetPRS(transform);
			transform.localPosition = _offsetPosition;
			transform.localRotation = Quaternion.Euler(_offsetRotation);
			// _offsetScale has no default value, so an unset value gives a zero scale.
			transform.localScale = _offsetScale;
		}

		void Update()
		{
		}
	}
}
