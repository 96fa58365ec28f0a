// Stand-in for the Xft weapon-trail renderer (XftWeapon.XWeaponTrail): holds its trail points, draws nothing
using UnityEngine;

namespace XftWeapon
{
	public class XWeaponTrail : MonoBehaviour
	{
		public Transform PointStart;
		public Transform PointEnd;
	}
}
