/*
 * Tracks opened action context panels in a static queue. Each panel registers when enabled, and
 * CloseOpened deactivates only the oldest registered one per call, doing nothing when the queue is
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Duels
{
	public class ProfileActionContextManager : MonoBehaviour
	{
		private static Queue<ProfileActionGUIListContext> opened = new Queue<ProfileActionGUIListContext>();

		public static void CloseOpened()
		{
			if (opened != null && opened.Count > 0)
			{
				opened.Dequeue().gameObject.SetActive(false);
			}
		}

		public static void Register(ProfileActionGUIListContext context)
		{
			opened.Enqueue(context);
		}
	}
}
