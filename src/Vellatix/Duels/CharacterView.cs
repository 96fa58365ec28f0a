/*
 * Builds a character's visual model from its parts and rebuilds it whenever the character raises
 * OnChanged. Assigning character swaps the event subscription and rebuilds at once. OnEnable and
 * OnDisable keep the subscription in step with the object being active, with _subscribed
 * preventing a double hookup. UpdateView clears renderers, attaches each part at its root bone,
 * then restores the layer and restarts the animator.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
	public class CharacterView : MonoBehaviour
	{
		[SerializeField]
		private MeshRenderer[] _ignoreRemove;

		private Character _character;

		private bool _subscribed;

		[SerializeField]
		private bool _mirrored;

		public event Action<Character> ViewUpdated;

		public Character character
		{
			get
			{
				return _character;
			}
			set
			{
				if (_character != null)
				{
					_character.OnChanged -= OnCharacterChanged;
					_subscribed = false;
				}
				_character = value;
				_character.OnChanged += OnCharacterChanged;
				_subscribed = true;
				UpdateView();
			}
		}

		private void OnEnable()
		{
			if (_character != null && !_subscribed)
			{
				_character.OnChanged += OnCharacterChanged;
				_subscribed = true;
			}
		}

		private void OnDisable()
		{
			if (_character != null && _subscribed)
			{
				_subscribed = false;
				_character.OnChanged -= OnCharacterChanged;
			}
		}

		private void OnCharacterChanged()
		{
			if (_character != null)
			{
				UpdateView();
			}
		}

		protected virtual void UpdateView()
		{
			if (gameObject == null)
			{
				return;
			}
			int layer = gameObject.layer;
			// Bones are looked up by transform name, so each part render finds its root bone by
			// that name.
			var dictionary = ArrayUtils.ToUniqueDictionary(GetComponentsInChildren<Transform>(), (Transform t) => t.name);
			ArrayUtils.ForEach(dictionary.Values, delegate(Transform b)
			{
				ArrayUtils.ForEach(b.GetComponentsInChildren<Renderer>(), delegate(Renderer r)
				{
					// Every renderer in the hierarchy is destroyed except those listed in
					// _ignoreRemove; an empty or missing list removes them all.
					if (_ignoreRemove == null || _ignoreRemove.Length <= 0 || !_ignoreRemove.Contains(r))
					{
						UnityEngine.Object.Destroy(r.gameObject);
					}
				});
			});
			foreach (CharacterPart part in _character.parts)
			{
				CharacterPartRender characterPartRender = part.info.LoadRender();
				if (characterPartRender != null && dictionary.ContainsKey(characterPartRender.rootBone))
				{
					Transform partTransform = characterPartRender.Setup(this, dictionary);
					// On a mirrored view, weapon parts get their x scale negated and 180 degrees
					// added to their z rotation.
					if (_mirrored && part.info.type == GameDefaults.instance.weaponType)
					{
						partTransform.localScale = new Vector3(-1f * partTransform.localScale.x, partTransform.localScale.y, partTransform.localScale.z);
						partTransform.localRotation = Quaternion.Euler(new Vector3(partTransform.localRotation.eulerAngles.x, partTransform.localRotation.eulerAngles.y, partTransform.localRotation.eulerAngles.z + 180f));
					}
				}
			}
			CommonUtils.SafeInvoke(ViewUpdated, character);
			// The layer captured before the rebuild is reapplied so that newly attached parts
			// match it.
			GameLayers.SetLayer(gameObject, layer);
			// StartCoroutine needs an active object; the animator is switched off for one frame
			// and then back on.
			if (gameObject.activeInHierarchy)
			{
				StartCoroutine(C_RestartAnimator());
			}
		}

		private IEnumerator C_RestartAnimator()
		{
			Animator child = gameObject.GetComponentInChildren<Animator>();
			if (child != null)
			{
				child.gameObject.SetActive(false);
				yield return null;
				child.gameObject.SetActive(true);
			}
		}
	}
}
