/*
 * Builds a weapon effect from a prefab. The clone takes the weapon's mesh and is placed with
 * TransformUtils.ResetPRS against the weapon transform. If the clone has an XWeaponTrail, it gets
 * its start and end points by name from the weapon's descendants.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Random = System.Random;


namespace Vellatix.Duels {

	public class WeaponFXInfo : ScriptableObject {
		[SerializeField] GameObject _fxGO;

		[Header("X Weapon Trail")]
		[SerializeField] string     _weaponTrailStartPoinName;
		[SerializeField] string     _weaponTrailEndPoinName;

		public GameObject Setup(GameObject weapon) {
			var go = ObjectUtils.Clone(_fxGO);
			var mf = go.GetComponent<MeshFilter>();
			mf.mesh = weapon.GetComponent<MeshFilter>().mesh;

			TransformUtils.ResetPRS(go.transform, weapon.transform);

			// XWeaponTrail setup:
			var wTrail = go.GetComponent<XftWeapon.XWeaponTrail>();
			if (wTrail != null) {
				// The first match in search order is used; with no match, the point is null.
				wTrail.PointStart = GetChildrenByName(weapon.transform, _weaponTrailStartPoinName).FirstOrDefault();
				wTrail.PointEnd = GetChildrenByName(weapon.transform, _weaponTrailEndPoinName).FirstOrDefault();
			}

			return go;
		}

		/// <summary>
		/// Each child from TransformUtils.GetChildren is tested and then searched in turn, so a
		/// node is listed before its own descendants.
		/// </summary>
		IEnumerable<Transform> GetChildrenByName(Transform parent, string name) {
			var ts = new List<Transform>();
			TransformUtils.GetChildren(parent).ForEach(child =>{
				if (child.name == name) {
					ts.Add(child);
				}
				ts.AddRange(GetChildrenByName(child, name));
			});
			return ts;
		}
	}
}
