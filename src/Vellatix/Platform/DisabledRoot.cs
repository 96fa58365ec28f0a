/*
 * Empty MonoBehaviour type that declares no fields or methods of its own.
 */
using UnityEngine;

namespace Vellatix {
	public class DisabledRoot : MonoBehaviour {
	}
}
