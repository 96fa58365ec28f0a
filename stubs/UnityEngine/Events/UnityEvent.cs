// Stand-in for UnityEngine.Events: UnityEvent with persistent listeners (target + method name) and runtime listeners
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// a listener stored in a prefab: the method named `method` on `target`, given `argument` when it takes one the event does not supply
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string method;
		public string argument;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		public List<PersistentCall> calls = new List<PersistentCall>();

		public abstract void RemoveAllListeners();

		// a call whose target is a GameObject also reaches the method on one of its components (a prefab's "$path" names the object)
		protected void InvokePersistent(object arg, Type argType)
		{
			if (calls == null) return;
			foreach (var call in calls.ToArray())
			{
				if (!call.target || string.IsNullOrEmpty(call.method)) continue;
				var targets = new List<Object> { call.target };
				if (call.target is GameObject go) targets.AddRange(go.GetComponents<Component>());
				MethodInfo m = null;
				Object target = null;
				foreach (var o in targets)
				{
					for (var t = o.GetType(); t != null && m == null; t = t.BaseType)
						foreach (var c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (c.Name == call.method && c.GetParameters().Length <= 1 && (m == null || Fits(c, argType))) m = c;
					if (m != null) { target = o; break; }
				}
				if (m == null) { Debug.LogError("UnityEvent: no method " + call.method + " on " + call.target); continue; }
				var ps = m.GetParameters();
				object[] args = null;
				if (ps.Length == 1)
					args = new[] { argType != null && Fits(m, argType) ? arg : Convert(call.argument, ps[0].ParameterType) };
				try { m.Invoke(target, args); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
			}
		}

		static bool Fits(MethodInfo m, Type argType)
		{
			var ps = m.GetParameters();
			return argType == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType);
		}

		static object Convert(string s, Type t)
		{
			if (t == typeof(string)) return s;
			if (string.IsNullOrEmpty(s)) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsEnum) return Enum.Parse(t, s);
			return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		event UnityAction _runtime;
		public void AddListener(UnityAction call) { _runtime += call; }
		public void RemoveListener(UnityAction call) { _runtime -= call; }
		public override void RemoveAllListeners() { _runtime = null; }
		public void Invoke()
		{
			InvokePersistent(null, null);
			_runtime?.Invoke();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		event UnityAction<T0> _runtime;
		/// <summary>
		/// Unlike Unity's UnityEvent&lt;T0&gt;, this class has no AddListener or RemoveListener, so
		/// its runtime listeners are never filled and Invoke reaches only persistent calls.
		/// </summary>
		public override void RemoveAllListeners() { _runtime = null; }
		public void Invoke(T0 arg0)
		{
			InvokePersistent(arg0, typeof(T0));
			_runtime?.Invoke(arg0);
		}
	}
}
