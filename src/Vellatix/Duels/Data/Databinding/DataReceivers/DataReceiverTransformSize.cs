/*
 * Scales the RectTransform's sizeDelta by a bound float relative to a fixed base size rather than
 * the current size, so repeated updates never compound.
 */
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;

namespace Vellatix.Duels
{
	/// <summary>
	/// Resize a transform by a multiplier
	/// </summary>

	[RequireComponent(typeof(RectTransform))]
	public class DataReceiverTransformSize : DataReceiver
	{
		[SerializeField]
		[PropertyDelegateSettings(typeof(IDataSource), typeof(float))]
		private PropertyDelegate _sizeMultiplierProperty;

		[SerializeField]
		private Vector2 _initSize = Vector2.zero;

		[SerializeField]
		private bool _horizontal = true;

		[SerializeField]
		private bool _vertical = true;

		protected override IEnumerable<object> GetDataSources()
		{
			yield return _sizeMultiplierProperty.GetTarget();
		}

		protected override void OnUpdateReceiver()
		{
			var sizeMultiplier = PropertyDelegateUtils.Get<float>(_sizeMultiplierProperty);
			var rTransform = (RectTransform) transform;

			// A zero _initSize means none was set in the inspector, so the size at the first
			// update becomes the base; a base of (200, 100) with multiplier 1.5 on both axes gives
			// (300, 150).
			if (_initSize == Vector2.zero)
			{
				_initSize = rTransform.sizeDelta;
			}

			rTransform.sizeDelta = new Vector2(!_horizontal ? _initSize.x : _initSize.x*sizeMultiplier,
				!_vertical ? _initSize.y : _initSize.y*sizeMultiplier);
		}
	}
}
