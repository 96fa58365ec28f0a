/*
 * Shows a bound value of any type in the sibling Text by calling ToString on it.
 */
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.uGUI.Bindings
{
	/// <summary>
	/// Text receiver with a clean class name, listed in the Add Component dropdown menu
	/// </summary>
	[RequireComponent(typeof(Text))]
	[AddComponentMenu("Data binding receivers/uGUI text")]
	public class DataReceiverText : DataReceiver
	{
		[SerializeField]
		[PropertyDelegateSettings(typeof(IDataSource), typeof(object))]
		private PropertyDelegate _sourceProperty;

		private Text _text;

		protected override bool Init()
		{
			_text = GetComponent<Text>();

			return _text != null && _sourceProperty.Initialize<object>();
		}

		protected override void OnUpdateReceiver()
		{
			var value = PropertyDelegateUtils.Get<object>(_sourceProperty);

			// Null becomes an empty string, so the label clears instead of throwing; an int 42
			// shows as "42".
			_text.text = value == null ? string.Empty : value.ToString();
		}

		protected override IEnumerable<object> GetDataSources()
		{
			yield return _sourceProperty.GetTarget();
		}
	}
}
