/*
 * Supplies EventDelegateBase with a serialized target object and event name; the target type is
 * null when the target is unassigned or destroyed.
 */
using System;
using UnityEngine;

namespace Vellatix
{
	[Serializable]
	public class EventDelegate : EventDelegateBase
	{
		#region Fields

		[SerializeField] UnityEngine.Object _target;
		[SerializeField] string _eventName;

		#endregion

		#region Methods

		public override object GetTarget()
		{
			return _target;
		}

		public override string GetEventName()
		{
			return _eventName;
		}

		public override Type GetTargetType()
		{
			return _target != null ? _target.GetType() : null;
		}

		#endregion
	}
}
