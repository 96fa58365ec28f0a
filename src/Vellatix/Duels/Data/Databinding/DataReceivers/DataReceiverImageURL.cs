using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
	/// <summary>
	/// i create this databinding receiver to avoid the HACK used in Border->Sprites->URL box,
	/// so thanks to raw class image component, introducing the url as argument, we can use this component
	/// for different objets at once.
	/// </summary>
	[RequireComponent(typeof(RawImage))]
	public class DataReceiverImageURL : DataReceiver
	{
		static Dictionary<string, Texture> _cachedTextures = new Dictionary<string, Texture>();

		[SerializeField]
		[PropertyDelegateSettings(typeof(IDataSource), typeof(string))]
		private PropertyDelegate _itemSource;

		[SerializeField]
		private bool _cache;

		[SerializeField]
		private string _url;

		/// <summary>
		/// Stays disabled until an update has stored a non-null URL.
		/// </summary>
		public override bool receiverEnabled => base.receiverEnabled && _url != null;

		/// <summary>
		/// Looked up on every access, including inside the load callback when the texture arrives.
		/// </summary>
		private RawImage image => GetComponent<RawImage>();

		protected override IEnumerable<object> GetDataSources()
		{
			yield return _itemSource.GetTarget();
		}

		protected override void OnUpdateReceiver()
		{
			_url = PropertyDelegateUtils.Get<string>(_itemSource);

			// A null URL sends no request, so the previous texture stays.
			if (_url != null)
			{
				ImagesLoader.instance.RequestTexture(_url, t => image.texture = t);
			}
		}
	}
}
