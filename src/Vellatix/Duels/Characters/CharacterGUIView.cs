/*
 * Shows one character's details in a popup. On start it hides the current frame, every GUI context
 * and the other open popups, waits for the character item, then builds the profile character view.
 * HideThis undoes these steps in reverse and closes the popup. The loading overlay stays up during
 * both transitions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
	public class CharacterGUIView : GUIItemView
	{
		private ProfileCharacterView _profileCharacterView;
		
		private IEnumerator Start()
		{
			ActiveOtherViews(false);
			Singleton<GUIGame>.instance.ShowLoadingOverlay();
			
			// Polls once per frame until GetItem returns a character, so nothing is built before
			// the item is set.
			while (this.character == null)
				yield return 0;


			_profileCharacterView = FindObjectOfType<ProfileCharacterView>();

			// With no ProfileCharacterView in the scene, the overlay is hidden without building a
			// view, and C_HideThis later skips Restore.
			if (_profileCharacterView != null)
			{
				yield return StartCoroutine(_profileCharacterView.CreateCharacterView(this.character));
			}
			
			Singleton<GUIGame>.instance.HideLoadingOverlay();
		}

		Character character
		{
			get { return this.GetItem<Character>(); }
		}

		public List<CharacterPart> parts
		{
			get { return character.parts; }
		}


		public List<CharacterPart> leftParts
		{
			// Odd indices go left and even indices go right, so parts [a, b, c, d] gives left [b,
			// d] and right [a, c]. A new list is built on each read.
			get { return Enumerable.ToList<CharacterPart>(Enumerable.Where<CharacterPart>(parts, (part, index) => index % 2 != 0)); }
		}
		
		public List<CharacterPart> rightParts
		{
			get { return Enumerable.ToList<CharacterPart>(Enumerable.Where<CharacterPart>(parts, (part, index) => index % 2 == 0)); }
		}

		public List<CharacterStat> stats
		{
			get { return character.stats; }
		}

		public List<ProfileAction> actions
		{
			get { return character.actionsInUse; }
		}
		

		public string characterName
		{
			get { return character.name; }
		}

		/// <summary>
		/// Skips the popup on this object, so the popup hosting this view stays visible while
		/// everything else is hidden.
		/// </summary>
		private void ActiveOtherViews(bool active)
		{
			GUIFrames.instance.GetCurrentFrame().gameObject.SetActive(active);
			ArrayUtils.ForEach<GUIContext>(GUIContexts.instance.GetComponentsInChildren<GUIContext>(), c => c.gameObject.SetActive(active));
			ArrayUtils.ForEach<GUIPopup>(GUIPopups.instance.GetCurrentPopups(), (p) =>
			{
				if (p != GetComponent<GUIPopup>())
					p.gameObject.SetActive(active);
			});
		}


		#region HideView
		
		public void HideThis()
		{
			StartCoroutine(C_HideThis());
		}

		
		/// <summary>
		/// Other views are reactivated before Restore runs, and the popup is hidden only after the
		/// overlay is removed.
		/// </summary>
		IEnumerator C_HideThis()
		{
			Singleton<GUIGame>.instance.ShowLoadingOverlay();
			
			ActiveOtherViews(true);
			
			if (_profileCharacterView != null)
				yield return _profileCharacterView.Restore();
			
			Singleton<GUIGame>.instance.HideLoadingOverlay();
			GUIPopups.instance.Hide(GetComponent<GUIPopup>().info);
		}

		#endregion
	}
}
