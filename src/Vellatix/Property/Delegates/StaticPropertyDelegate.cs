/*
 * Serializable reference to a public static property, stored as a serialized type name and a
 * property name, with no target object. Unlike the event variant, GetProperties looks only at the
 * given type. Static properties declared on base classes are therefore not offered, and CanUseType
 * accepts a type only if it declares one.
 */
using System;
using UnityEngine;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

namespace Vellatix
{
	[Serializable]
	public class StaticPropertyDelegate : PropertyDelegateBase
	{
		#region Fields

		[SerializeField, SerializedType] string _typeFullName;
		[SerializeField] string _propertyName;

		#endregion

		#region Properties

		public override bool targetCanBeNull
		{
			get { return true; }
		}

		#endregion

		#region Methods

		public override object GetTarget()
		{
			return null;
		}

		public override string GetPropertyName()
		{
			return _propertyName;
		}

		public override Type GetTargetType()
		{
			// Returns null when the stored name does not resolve.
			return Type.GetType(_typeFullName);
		}

		#endregion

		#region Static

		[SerializedTypeFilter("_typeFullName")]
		public static bool CanUseType(Type type)
		{
			return GetProperties(type).Any();
		}

		public static IEnumerable<PropertyInfo> GetProperties(Type type)
		{
			return type.GetProperties(BindingFlags.Public | BindingFlags.Static);
		}

		public static StaticPropertyDelegate Create(Type type, string property)
		{
			var d = new StaticPropertyDelegate();
			d._typeFullName = type.SerializeTypeName();
			d._propertyName = property;
			return d;
		}

		#endregion
	}
}
