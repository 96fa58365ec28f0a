/*
 * Supplies PropertyDelegateBase with a serialized target object and dotted member path; the target
 * type is null when the target is unassigned or destroyed.
 */
using System;
using UnityEngine;

namespace Vellatix
{
	[Serializable]
	public class PropertyDelegate : PropertyDelegateBase
	{
		#region Fields

		[SerializeField] UnityEngine.Object _target;
		[SerializeField] string _propertyName;

		#endregion

		#region Methods

		public override object GetTarget()
		{
			return _target;
		}

		public override string GetPropertyName()
		{
			return _propertyName;
		}

		public override Type GetTargetType()
		{
			return _target != null ? _target.GetType() : null;
		}

		#endregion
	}
}
