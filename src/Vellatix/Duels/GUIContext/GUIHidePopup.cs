/*
 * Hides, via GUIPopups, the popup described by the required GUIPopup component's info.
 */
using UnityEngine;

namespace Vellatix.Duels
{	
	[RequireComponent(typeof(GUIPopup))]
	public class GUIHidePopup : GUIHideView<GUIPopup, GUIPopupInfo>
	{
		public override void Hide ()
		{
			GUIPopups.instance.Hide(GetGUIItem());
		}
	}
}
