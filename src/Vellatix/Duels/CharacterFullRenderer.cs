/*
 * Renders a full-body character view into a RawImage through the shared ItemRenderer queue. The
 * RenderCharacter overloads size the texture from the image rect, scaled by a quality multiplier.
 * PlaceItem builds the model under the head pivot for the base render coroutine, which waits on
 * isCleaned before placing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
	public class CharacterFullRenderer : ItemRenderer<CharacterFullRenderer>
	{
		[SerializeField]
		private Transform _headPivot;

		[SerializeField]
		private Vector3 _defaultPivotPositionOffset = Vector3.zero;

		[SerializeField]
		private Vector3 _defaultPivotRotationOffset = Vector3.zero;

		[SerializeField]
		private Vector3 _defaultPivotScaleOffset = Vector3.one;

		protected override CharacterFullRenderer GetThis()
		{
			return this;
		}

		public override bool isCleaned
		{
			get
			{
				// Clear destroys children with Object.Destroy, which takes effect only at the end
				// of the frame, so this stays false until they are really gone.
				return _headPivot.childCount <= 0;
			}
		}

		public void RenderCharacter(CharacterInfo character, RawImage image, Action onRender)
		{
			RenderCharacter(character, image, 1f, onRender);
		}

		public void RenderCharacter(CharacterInfo character, RawImage image, float qualityMultiplier, Action onRender)
		{
			// The rect size is scaled, then truncated: a 200x301 image with multiplier 1.5 asks
			// for a 300x451 texture.
			MakeTexture(image, character, (int)(image.rectTransform.rect.width * qualityMultiplier), (int)(image.rectTransform.rect.height * qualityMultiplier), onRender);
		}

		public void RenderCharacter(Character character, RawImage image, Action onRender)
		{
			RenderCharacter(character, image, 1f, onRender);
		}

		public void RenderCharacter(Character character, RawImage image, float qualityMultiplier, Action onRender)
		{
			MakeTexture(image, character, (int)(image.rectTransform.rect.width * qualityMultiplier), (int)(image.rectTransform.rect.height * qualityMultiplier), onRender);
		}

		protected override void PlaceItem(object item)
		{
			_headPivot.DestroyChildren();
			CharacterView characterView = null;
			// Character items always use the default info's FullView and its offsets; only a
			// CharacterInfo item uses its own.
			CharacterInfo characterInfo = GameDefaults.instance.defaultCharacterInfo;
			if (item is Character)
			{
				Character character = item as Character;
				characterView = DBUtils.Load<CharacterView>(characterInfo, "FullView").Clone();
				characterView.character = character;
			}
			else if (item is CharacterInfo)
			{
				characterInfo = item as CharacterInfo;
				characterView = DBUtils.Load<CharacterView>(characterInfo, "FullView").Clone();
			}
			characterView.transform.ResetPRS(_headPivot);
			// When the info sets customOffset, these values replace the local position, rotation
			// and scale left by ResetPRS.
			if (characterInfo.customOffset)
			{
				characterView.transform.localPosition = characterInfo.customPositionOffset;
				characterView.transform.localEulerAngles = characterInfo.customRotationOffset;
				characterView.transform.localScale = characterInfo.customScaleOffset;
			}
			// The whole placed hierarchy goes on the character layer, recursively through every
			// child.
			SetLayer(_headPivot);
		}

		private void SetLayer(Transform parent)
		{
			parent.gameObject.layer = GameLayers.Character;
			parent.GetChildren().ForEach(delegate(Transform child)
			{
				SetLayer(child);
			});
		}

		protected override void Clear()
		{
			_headPivot.GetChildren().ForEach(delegate(Transform c)
			{
				UnityEngine.Object.Destroy(c.gameObject);
			});
		}
	}
}
