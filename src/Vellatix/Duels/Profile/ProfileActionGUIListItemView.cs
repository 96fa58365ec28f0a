/*
 * List item for one action that routes clicks to the ProfileActionsGUIView singleton. In replace
 * mode a click confirms the swap. Otherwise it records this view as last selected and shows its
 * context panel.
 */
using UnityEngine;

namespace Vellatix.Duels
{
	public class ProfileActionGUIListItemView : ProfileActionGUIItemView
	{
		private bool _isContextShow = false;

		public bool isContextShow
		{
			get { return _isContextShow; }
		}

		public bool isInHand
		{
			get { return action.isInHand; }
		}

		public void OnClick()
		{
			if (ProfileActionsGUIView.instance == null) 
				return;

			if (ProfileActionsGUIView.instance.replaceMode)
			{
				ProfileActionsGUIView.instance.ConfirmReplacing(action);
			}
			else
			{
				ProfileActionsGUIView.instance.SetLastSelectedActionView(this);
				_isContextShow = true;
				// Called after the flag changes, so the view is refreshed with the new
				// isContextShow value.
				UpdateItem();
			}
		}

		public void CloseContext()
		{
			_isContextShow = false;
			UpdateItem();
		}

		public void StartReplacing()
		{
			// The context closes before replace mode begins for this action.
			CloseContext();
			ProfileActionsGUIView.instance.StartReplacing(action);
		}
	}
}
