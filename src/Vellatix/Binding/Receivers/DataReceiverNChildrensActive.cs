/*
 * Turns an int from a bound data source into child visibility: on each receiver update the first N
 * children of this transform are activated and every later one is deactivated.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Binding
{
	[AddComponentMenu("Data binding receivers/N Childrens active")]
	public class DataReceiverNChildrensActive : DataReceiver
	{
		[SerializeField]
		[PropertyDelegateSettings(typeof(IDataSource), typeof(int))]
		private PropertyDelegate _sourceProperty;

		protected override bool Init()
		{
			return _sourceProperty.Initialize<int>();
		}

		protected override void OnUpdateReceiver()
		{
			int activeCount = PropertyDelegateUtils.Get<int>(_sourceProperty);
			int index = 0;
			foreach (Transform child in TransformUtils.GetChildren(transform))
			{
				// With a value of 2 and four children, indexes 0 and 1 turn on; zero or a negative
				// value hides all of them.
				GameObjectUtils.ChangeActive(child.gameObject, index < activeCount);
				index++;
			}
		}

		protected override IEnumerable<object> GetDataSources()
		{
			yield return _sourceProperty.GetTarget();
		}
	}
}
