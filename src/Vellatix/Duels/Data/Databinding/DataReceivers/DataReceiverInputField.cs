/*
 * Copies a bound string into the sibling InputField's text on each receiver update; edits typed
 * into the field are never written back to the source here.
 */
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
	/// <summary>
	/// Input field receiver with a clean class name, listed in the Add Component dropdown menu
	/// </summary>
	[RequireComponent(typeof(InputField))]
	[AddComponentMenu("Data binding receivers/uGUI input field")]
	public class DataReceiverInputField : DataReceiver
	{
		[SerializeField]
		[PropertyDelegateSettings(typeof(IDataSource), typeof(string))]
		private PropertyDelegate _sourceProperty;

		private InputField _inputField;

		protected override bool Init()
		{
			_inputField = GetComponent<InputField>();

			// Returns false when the InputField is missing or the delegate won't bind to a string.
			return _inputField != null && _sourceProperty.Initialize<string>();
		}

		protected override void OnUpdateReceiver()
		{
			_inputField.text = PropertyDelegateUtils.Get<string>(_sourceProperty);
		}

		protected override IEnumerable<object> GetDataSources()
		{
			yield return _sourceProperty.GetTarget();
		}
	}
}
