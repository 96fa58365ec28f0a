using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
	/// <summary>
	/// same as a data receiver color, buy i expecifically needed somethign to change the alpha of one item,
	/// maybe i should implement a way to changer other traits color on the same go of the text (outline, or shadow i mean).
	/// </summary>
	[RequireComponent(typeof(Text))]
	[AddComponentMenu("Data binding receivers/uGUI text alpha")]
	public class DataReceiverTextAlpha : DataReceiver
	{
		[SerializeField]
		[PropertyDelegateSettings(typeof(IDataSource), typeof(object))]
		private PropertyDelegate _sourceProperty;

		private Text _text;

		protected override bool Init()
		{
			_text = GetComponent<Text>();

			// Bound as float, so the source must supply a float even though the settings attribute
			// accepts any object.
			return _text != null && _sourceProperty.Initialize<float>();
		}

		protected override void OnUpdateReceiver()
		{
			var alpha = PropertyDelegateUtils.Get<float>(_sourceProperty);

			// Only alpha changes, and the text's RGB is kept.
			_text.color = new Color(_text.color.r, _text.color.g, _text.color.b, alpha);

			// Outline derives from Shadow, so this lookup can return an Outline. That Outline then
			// receives the same alpha twice.
			Shadow shadow = _text.GetComponent<Shadow>();

			if (shadow != null)
			{
				var eColor = shadow.effectColor;
				shadow.effectColor = new Color(eColor.r,eColor.g,eColor.b, alpha);				
			}

			Outline outline = _text.GetComponent<Outline>();

			if (outline != null)
			{
				var eColor = outline.effectColor;
				outline.effectColor = new Color(eColor.r, eColor.g, eColor.b, alpha);
			}
		}

		protected override IEnumerable<object> GetDataSources()
		{
			yield return _sourceProperty.GetTarget();
		}
	}
}
