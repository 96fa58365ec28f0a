/*
 * Puts the texture that DBUtils.LoadIcon returns for a bound DBItem into the sibling RawImage on
 * each update.
 */
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.uGUI.Bindings
{
	[RequireComponent(typeof(RawImage))]
	public class DataReceiverIconRawImage : DataReceiver
	{
		[SerializeField]
		[PropertyDelegateSettings(typeof(IDataSource), typeof(DBItem))]
		private PropertyDelegate _sourceProperty;

		private RawImage _rawImage;

		protected override bool Init()
		{
			_rawImage = GetComponent<RawImage>();
			return _rawImage != null && _sourceProperty.Initialize<DBItem>();
		}

		protected override void OnUpdateReceiver()
		{
			var item = PropertyDelegateUtils.Get<DBItem>(_sourceProperty);

			// The item is passed on without a null check; whatever LoadIcon returns, including
			// null, becomes the texture.
			_rawImage.texture = Vellatix.DBUtils.LoadIcon(item);
		}

		protected override IEnumerable<object> GetDataSources()
		{
			yield return _sourceProperty.GetTarget();
		}
	}
}
