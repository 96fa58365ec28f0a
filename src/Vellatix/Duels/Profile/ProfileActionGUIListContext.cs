/*
 * Registers itself with ProfileActionContextManager each time its object is enabled.
 */
using UnityEngine;

namespace Vellatix.Duels
{
	public class ProfileActionGUIListContext : MonoBehaviour
	{
		void OnEnable()
		{
			ProfileActionContextManager.Register(this);
		}
	}
}
