/*
 * Renders a character's head view into a RawImage at the image rect's size through the
 * ItemRenderer queue, with no completion callback. PlaceItem clears the head pivot, clones the
 * head view and puts it on the character layer. Character items use the default info's head view
 * with the character assigned, while CharacterInfo items use their own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
	public class CharacterRenderer : ItemRenderer<CharacterRenderer>
	{
		[SerializeField]
		private Transform _headPivot;

		protected override CharacterRenderer GetThis()
		{
			return this;
		}

		public override bool isCleaned
		{
			get
			{
				// Stays false until the Destroy calls from Clear take effect at the end of the
				// frame, so placement waits for an empty pivot.
				return _headPivot.childCount <= 0;
			}
		}

		public void RenderCharacter(CharacterInfo characterInfo, RawImage image)
		{
			MakeTexture(image, characterInfo, (int)image.rectTransform.rect.width, (int)image.rectTransform.rect.height, null);
		}

		public void RenderCharacter(Character character, RawImage image)
		{
			MakeTexture(image, character, (int)image.rectTransform.rect.width, (int)image.rectTransform.rect.height, null);
		}

		protected override void PlaceItem(object item)
		{
			_headPivot.DestroyChildren();
			CharacterView characterView = null;
			CharacterInfo characterInfo = GameDefaults.instance.defaultCharacterInfo;
			if (item is Character)
			{
				Character character = item as Character;
				characterView = characterInfo.LoadHeadView().Clone();
				characterView.character = character;
			}
			else if (item is CharacterInfo)
			{
				characterInfo = item as CharacterInfo;
				characterView = characterInfo.LoadHeadView().Clone();
			}
			characterView.transform.ResetPRS(_headPivot);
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
