/*
 * Drives the actions screen. It lists the profile's in-hand actions and, per damage type, the
 * actions that are not in hand. Every list is rebuilt from App.instance.profile.actions on each
 * access, so views always see the current profile. Replacing takes three steps: StartReplacing
 * remembers the incoming action, then ConfirmReplacing applies it over a chosen in-hand action or
 * CancelReplacing drops it. Each step refreshes bindings through OnBehaviourUpdated. Awake
 * publishes the view as a static instance so list items can reach it.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Vellatix.Duels
{
	public class ProfileActionsGUIView : GUIView {
		public static ProfileActionsGUIView instance { get; private set; }
		public bool replaceMode {
			get {
				// Replace mode is on exactly while an incoming action is waiting to be placed.
				return replaceableAction != null;
			}
		}
		public ProfileAction replaceableAction { get; private set; }
		private List<ProfileAction> actions {
			get {
				return App.instance.profile.actions;
			}
		}
		public List<ProfileAction> inUseParts {
			get {
				// In-hand actions are ordered by their slot index, so the list matches hand order
				// and not profile order.
				return ArrayUtils.ToListSorted(actions.Where(p => p.isInHand), x => x.inHandIndex);
			}
		}
		public List<ProfileAction> physicalParts {
			get {
				// The pools cover only actions that are not in hand and filter on the info's
				// damage type. Each pool getter allocates a new list, and so does each Empty
				// check.
				return actions.Where(p => !p.isInHand && p.info.damageType == DamageType.Physical).ToList();
			}
		}
		public bool physicalPartsEmpty {
			get {
				return physicalParts.Count == 0;
			}
		}
		public List<ProfileAction> fireParts {
			get {
				return actions.Where(p => !p.isInHand && p.info.damageType == DamageType.Fire).ToList();
			}
		}
		public bool firePartsEmpty {
			get {
				return fireParts.Count == 0;
			}
		}
		public List<ProfileAction> lightingParts {
			get {
				return actions.Where(p => !p.isInHand && p.info.damageType == DamageType.Lighting).ToList();
			}
		}
		public bool lightingPartsEmpty {
			get {
				return lightingParts.Count == 0;
			}
		}
		public List<ProfileAction> poisonParts {
			get {
				return actions.Where(p => !p.isInHand && p.info.damageType == DamageType.Poison).ToList();
			}
		}
		public bool poisonPartsEmpty {
			get {
				return poisonParts.Count == 0;
			}
		}
		public List<ProfileAction> coldParts {
			get {
				return actions.Where(p => !p.isInHand && p.info.damageType == DamageType.Cold).ToList();
			}
		}
		public bool coldPartsEmpty {
			get {
				return coldParts.Count == 0;
			}
		}
		public List<ProfileAction> holyParts {
			get {
				return actions.Where(p => !p.isInHand && p.info.damageType == DamageType.Holy).ToList();
			}
		}
		public bool holyPartsEmpty {
			get {
				return holyParts.Count == 0;
			}
		}
		void Awake () {
			// The last instance to wake overwrites the static reference.
			instance = this;
		}
		protected override void OnEnable () {
			base.OnEnable();
			Profile.OnActionChanged += Profile_OnActionChanged;
		}
		protected override void OnDisable () {
			base.OnDisable();
			Profile.OnActionChanged -= Profile_OnActionChanged;
		}
		public void StartReplacing (ProfileAction newAction) {
			// This holds the action that will come in, not the one being replaced. The slot to
			// overwrite is chosen later in ConfirmReplacing.
			replaceableAction = newAction;
			OnBehaviourUpdated();
		}
		public void CancelReplacing () {
			replaceableAction = null;
			OnBehaviourUpdated();
		}
		public void ConfirmReplacing (ProfileAction oldAction) {
			// The change is applied before the pending action is cleared, because the call needs
			// both the old action and the incoming one.
			App.instance.profile.ApplyActionChange(oldAction, replaceableAction);
			replaceableAction = null;
			OnBehaviourUpdated();
		}
		public RectTransform actionsList;
		private ProfileActionGUIListItemView lastSelectedActionView;
		private bool _actionListOpened;
		public bool actionListOpened {
			get {
				return _actionListOpened;
			}
		}
		public void ToggleActions () {
			// Any open item context menu is closed first, so it does not stay over the list after
			// the layout changes.
			CloseLastActiveContext();
			if (_actionListOpened) {
				// When collapsed, both anchors sit on the parent's bottom edge and stretch across
				// it horizontally. With a bottom pivot and sizeDelta y of 1000, the list is 1000
				// units tall from the bottom.
				actionsList.anchorMin = Vector2.zero;
				actionsList.anchorMax = Vector2.right;
				actionsList.pivot = new Vector2(0.5f, 0);
				_actionListOpened = false;
				actionsList.anchoredPosition = Vector2.zero;
				actionsList.sizeDelta = new Vector2(0, 1000);
			} else {
				// When opened, the anchors cover the whole parent. A sizeDelta y of -640 with a
				// bottom pivot makes the list the parent's height minus 640, with the gap at the
				// top.
				actionsList.anchorMin = Vector2.zero;
				actionsList.anchorMax = Vector2.one;
				actionsList.pivot = new Vector2(0.5f, 0);
				_actionListOpened = true;
				actionsList.anchoredPosition = Vector2.zero;
				actionsList.sizeDelta = new Vector2(0, -640);
			}
			OnBehaviourUpdated();
		}
		public void CloseLastActiveContext () {
			if (lastSelectedActionView != null) {
				lastSelectedActionView.CloseContext();
			}
		}
		public void SetLastSelectedActionView (ProfileActionGUIListItemView view) {
			// The previous item's context is closed before the new one is recorded, so at most one
			// context stays open.
			CloseLastActiveContext();
			lastSelectedActionView = view;
		}
		void Profile_OnActionChanged (ProfileAction originAction, ProfileAction newAction) {
			// Any action change reloads the whole view, because every list is derived from the
			// same profile actions.
			OnDataChanged();
		}
	}
}
