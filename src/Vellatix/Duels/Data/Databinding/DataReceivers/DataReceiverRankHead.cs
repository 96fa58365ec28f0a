/*
 * Shows the Facebook picture for a bound Rank in a RawImage, hidden until a picture arrives, and
 * asks for a new picture only when the Rank reference changes.
 */
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
	[RequireComponent(typeof(RawImage))]
	public class DataReceiverRankHead : DataReceiver
	{
		[SerializeField]
		[PropertyDelegateSettings(typeof(IDataSource), typeof(Rank))]
		private PropertyDelegate _itemsProperty;

		private Rank _rank;
		private RawImage _image;

		protected override bool Init()
		{
			_image = GetComponent<RawImage>();
			// Hidden from the start so no texture shows before the first picture loads.
			_image.enabled = false;

			return _image && _itemsProperty.Initialize<Rank>();
		}

		protected override void OnUpdateReceiver()
		{
			var rank = PropertyDelegateUtils.Get<Rank>(_itemsProperty);

			if (!ReferenceEquals(rank, _rank))
			{
				_rank = rank;

				if (_rank == null || StringUtils.IsNullOrEmpty(_rank.facebookId) || FacebookManager.instance == null)
				{
					return;
				}

				FacebookManager.instance.GetPicture(_rank.facebookId, result =>
					result.Check(() =>
					{
						// The captured rank is compared with the current _rank, so a late reply
						// for an earlier rank can't overwrite a newer one; it also stops if the
						// image was destroyed.
						if (!_image || !ReferenceEquals(rank, _rank))
						{
							return;
						}

						_image.texture = result.result;
						_image.enabled = _image.texture != null;
					}));
			}
		}

		protected override IEnumerable<object> GetDataSources()
		{
			yield return _itemsProperty.GetTarget();
		}
	}
}
