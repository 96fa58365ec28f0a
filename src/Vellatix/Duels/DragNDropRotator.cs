/*
 * Rotates this object about its local Y axis each time GUIDragNDropRotate.Rotate fires, by the
 * event's value times _speed, listening only while enabled.
 */
using UnityEngine;
using Vellatix;
using Vellatix.Duels;

namespace Vellatix.Duels {
public class DragNDropRotator : MonoBehaviour {
	[SerializeField]private float _speed;

	private void OnEnable () {
		GUIDragNDropRotate.Rotate += GUIDragNDropRotate_Rotate;
	}

	private void OnDisable () {
		GUIDragNDropRotate.Rotate -= GUIDragNDropRotate_Rotate;
	}

	private void GUIDragNDropRotate_Rotate (float value) {
		transform.Rotate(new Vector3(0, value * _speed , 0));
	}
}
}
