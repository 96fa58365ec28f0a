/*
 * Serializable reference to a public static event, stored as a serialized type name plus an event
 * name, with no target object. The static helpers tell the type field which types qualify, meaning
 * those with at least one usable static event. They also build instances from a type and an event
 * name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using UnityEngine;

namespace Vellatix
{
	[Serializable]
	public class StaticEventDelegate : EventDelegateBase
	{
		#region Fields

		[SerializeField, SerializedType] string _typeFullName;
		[SerializeField] string _eventName;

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

		public override string GetEventName()
		{
			return _eventName;
		}

		public override Type GetTargetType()
		{
			// Type.GetType is called without throwOnError, so an unresolvable name returns null.
			return Type.GetType(_typeFullName);
		}

		#endregion

		#region Static

		[SerializedTypeFilter("_typeFullName")]
		public static bool CanUseType(Type type)
		{
			return GetEvents(type).Any();
		}

		public static IEnumerable<EventInfo> GetEvents(Type type)
		{
			// The loop climbs base types and stops before object, because GetEvents without
			// FlattenHierarchy omits static events declared on base types.
			while (type != null && type != typeof(object))
			{
				foreach (var eventInfo in type.GetEvents(BindingFlags.Public | BindingFlags.Static))
				{
					var method = eventInfo.GetEventMethodInfo();
					// Only events whose delegate method takes zero or one parameter are yielded.
					if (method.GetParameters().Length <= 1)
					{
						yield return eventInfo;
					}
				}
				type = type.BaseType;
			}
		}

		public static StaticEventDelegate Create(Type targetType, string eventName)
		{
			var d = new StaticEventDelegate();
			d._typeFullName = targetType.SerializeTypeName();
			d._eventName = eventName;
			return d;
		}

		#endregion
	}
}
