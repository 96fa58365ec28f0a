/*
 * Assigns a bound Texture straight to the sibling RawImage on each update, so a null value sets
 * the texture to null.
 */
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.uGUI.Bindings
{
	[RequireComponent(typeof(RawImage))]
	[AddComponentMenu("Data binding receivers/uGUI raw texture renderer")]
	public class DataReceiverTexture : DataReceiver
	{
		[SerializeField]
		[PropertyDelegateSettings(typeof(IDataSource), typeof(Texture))]
		private PropertyDelegate _sourceProperty;

		private RawImage _rawImage;

		protected override bool Init()
		{
			_rawImage = GetComponent<RawImage>();
			// Returns false when the RawImage is missing or the delegate won't bind to a Texture.
			return _rawImage != null && _sourceProperty.Initialize<Texture>();
		}

		protected override void OnUpdateReceiver()
		{
			var texture = PropertyDelegateUtils.Get<Texture>(_sourceProperty);

			_rawImage.texture = texture;
		}

		protected override IEnumerable<object> GetDataSources()
		{
			yield return _sourceProperty.GetTarget();
		}
	}
}
