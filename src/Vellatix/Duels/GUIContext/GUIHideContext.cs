/*
 * Hides, via GUIContexts, the context described by the required GUIContext component's info.
 */
using UnityEngine;

namespace Vellatix.Duels
{
	[RequireComponent(typeof(GUIContext))]
	public class GUIHideContext : GUIHideView<GUIContext, GUIContextInfo>
	{
		public override void Hide ()
		{
			GUIContexts.instance.Hide(GetGUIItem());
		}
	}
}
