/*
 * Subscribes parameterless Action receivers to an event found through reflection. Initialize must
 * run first to find the event on the target type. AddReceiver compiles a handler with the event's
 * delegate signature that ignores its arguments and calls the receiver. _handlers keeps that
 * handler so RemoveReceiver can detach the exact same delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine;

namespace Vellatix
{
	[Serializable]
	public abstract class EventDelegateBase
	{
		#region Fields

		[NonSerialized] EventInfo _event;
		readonly Dictionary<Action, Delegate> _handlers = new Dictionary<Action, Delegate>();

		#endregion

		#region Properties

		public virtual bool targetCanBeNull
		{
			get { return false; }
		}

		#endregion

		#region Methods

		public abstract object GetTarget();

		public abstract Type GetTargetType();

		public abstract string GetEventName();

		public bool Initialize()
		{
			var type = GetTargetType();
			// With no type, or with a null target while targetCanBeNull is false, the event stays
			// null and every receiver call does nothing.
			_event = type == null || (GetTarget() == null && !targetCanBeNull) ? null : type.FindEventInfo(GetEventName());
			if (_event == null)
			{
				Debug.LogError("Cant initialize event " + GetEventName() + " of " + type);
			}
			return _event != null;
		}

		public void AddReceiver(Action receiver)
		{
			// A receiver that was already added is skipped, so each one is subscribed at most
			// once.
			if (_event == null || _handlers.ContainsKey(receiver))
			{
				return;
			}

			var parameters = _event.GetEventMethodInfo().GetParameters();
			var args = new ParameterExpression[parameters.Length];
			for (int i = 0; i < args.Length; i++)
			{
				args[i] = Expression.Parameter(parameters[i].ParameterType);
			}
			var handler = Expression.Lambda(_event.EventHandlerType, Expression.Invoke(Expression.Constant(receiver)), args).Compile();
			_handlers.Add(receiver, handler);
			_event.AddEventHandler(GetTarget(), handler);
		}

		public void RemoveReceiver(Action receiver)
		{
			Delegate handler;
			if (_event != null && _handlers.TryGetValue(receiver, out handler))
			{
				_handlers.Remove(receiver);
				_event.RemoveEventHandler(GetTarget(), handler);
			}
		}

		#endregion
	}
}
