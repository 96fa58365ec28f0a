/*
 * Calls a method, chosen by name, on a serialized target through reflection.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Vellatix
{
	[Serializable]
	public class MessageDelegate
	{
		#region Fields

		[SerializeField] UnityEngine.Object _target;
		[SerializeField] string _methodName;

		#endregion

		#region Methods

		public bool Invoke(object[] args)
		{
			if (_target == null || string.IsNullOrEmpty(_methodName))
			{
				return false;
			}

			MethodInfo noArgs = null;
			foreach (var method in _target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
			{
				if (method.Name != _methodName)
				{
					continue;
				}
				var count = method.GetParameters().Length;
				// An overload whose parameter count equals args.Length runs at once. Otherwise the
				// zero-parameter overload runs: args {5} with Foo() and Foo(int) calls Foo(int),
				// and args {5, 6} calls Foo().
				if (count == args.Length && args.Length > 0)
				{
					method.Invoke(_target, args);
					return true;
				}
				if (count == 0)
				{
					noArgs = method;
				}
			}

			if (noArgs != null)
			{
				noArgs.Invoke(_target, null);
			}
			return noArgs != null;
		}

		#endregion
	}
}
