using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
	[RequireComponent(typeof(Image))]
	public class DataReceiverGUISpriteInfoByName : DataReceiver
	{
		//IMPORTANT : For this data receiver work, you must include an (optional) Parameter in the datasource (like a dictionary) that 
		//has all the different sprites info you want to use in your game.
		
		[SerializeField]
		[PropertyDelegateSettings(typeof(IDataSource), typeof(DBItem))]		
		private PropertyDelegate _sourceProperty;

		[SerializeField]
		private string _key;

		[SerializeField]
		private bool _saveSize;

		[SerializeField]
		private float _sizeMultiplier = 1;

		private Image _image;
		private GUISpriteInfo _currentValue;

		protected override bool Init()
		{
			_image = GetComponent<Image>();

			// Fails when the Image is missing or the property cannot bind as a DBItem.
			return _image != null && _sourceProperty.Initialize<DBItem>();
		}

		protected override void OnUpdateReceiver()
		{
			var source = PropertyDelegateUtils.Get<DBItem>(_sourceProperty);

			// A missing source or a missing entry keeps the current sprite instead of clearing it.
			if (source == null)
			{
				return;
			}
			else
			{
				var requestedSprite = DBUtils.Load<GUISpriteInfo>(source, _key);

				if (requestedSprite == null)
				{
					return;
				}
				else
				{
					_image.sprite = requestedSprite.sprite;

					if (_saveSize)
					{
						// Uses the full texture size, not the sprite rect. A 64x32 texture with
						// multiplier 1.5 gives a size of 96x48.
						var requestedSize = new Vector2(requestedSprite.sprite.texture.width * _sizeMultiplier,
							requestedSprite.sprite.texture.height * _sizeMultiplier);

						((RectTransform) _image.transform).sizeDelta = requestedSize;
					}
				}
			}
		}

		protected override IEnumerable<object> GetDataSources()
		{
			yield return _sourceProperty.GetTarget();
		}
	}
}
