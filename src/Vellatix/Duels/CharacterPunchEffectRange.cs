/*
 * Gives random points within a sphere of _radius around this object, and shows that sphere as a
 * magenta gizmo.
 */
using UnityEngine;

namespace Vellatix.Duels
{
	public class CharacterPunchEffectRange : MonoBehaviour
	{
		[SerializeField]
		private float _radius;

		public Vector3 GetPoint()
		{
			return transform.position + Random.insideUnitSphere * _radius;
		}

		private void OnDrawGizmos()
		{
			Gizmos.color = Color.magenta;
			Gizmos.DrawWireSphere(transform.position, _radius);
		}
	}
}
