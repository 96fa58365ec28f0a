/*
 * Hides its custom canvas through GUICustomCanvases, taking the info from a DBResource component
 * on the same object.
 */
using UnityEngine;

namespace Vellatix.Duels
{
	[RequireComponent(typeof(GUICustomCanvas))]
	public class GUIHideCustomCanvas : MonoBehaviour
	{
		public void Hide ()
		{
			GUICustomCanvasInfo item = GetComponent<DBResource>().item as GUICustomCanvasInfo;

			// The as cast gives null when the item is not a GUICustomCanvasInfo, and then nothing
			// is hidden.
			if (item != null) 
				GUICustomCanvases.instance.Hide(item);
		}
	}
}
