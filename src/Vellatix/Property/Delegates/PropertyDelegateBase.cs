/*
 * Reads and writes a field or property reached from a target by a dotted path. Initialize<T>
 * resolves each segment to a MemberInfo and checks that the last member's type fits T. GetValue
 * walks the path to the owner and converts the result. SetValue writes the last member and then
 * stores boxed struct owners back up the path; it needs a successful Initialize first.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Vellatix
{
	[Serializable]
	public abstract class PropertyDelegateBase
	{
		#region Fields

		/// <summary>
		/// DeclaredOnly, combined with the BaseType loop in FindMember, lets private members of
		/// base classes be found, starting with the nearest class.
		/// </summary>
		const BindingFlags Flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

		[NonSerialized] MemberInfo[] _path;
		[NonSerialized] bool _error;

		#endregion

		#region Properties

		public virtual bool targetCanBeNull
		{
			get { return false; }
		}

		public bool isInitialized
		{
			get { return _path != null; }
		}

		public bool error
		{
			get { return _error; }
		}

		public bool canRead
		{
			get
			{
				var last = isInitialized ? _path[_path.Length - 1] : null;
				// False before Initialize; a property with only a non-public getter still counts
				// as readable.
				return last is FieldInfo || last is PropertyInfo && ((PropertyInfo)last).GetGetMethod(true) != null;
			}
		}

		public bool canWrite
		{
			get
			{
				var last = isInitialized ? _path[_path.Length - 1] : null;
				return last is FieldInfo && !((FieldInfo)last).IsInitOnly || last is PropertyInfo && ((PropertyInfo)last).GetSetMethod(true) != null;
			}
		}

		#endregion

		#region Methods

		public abstract object GetTarget();

		public abstract Type GetTargetType();

		public abstract string GetPropertyName();

		public bool Initialize<T>(bool log = true)
		{
			_path = Resolve(typeof(T));
			_error = _path == null;
			if (_error && log)
			{
				Debug.LogError("Cant initialize property " + GetPropertyName() + " of " + GetTargetType() + " as " + typeof(T).Name);
			}
			return !_error;
		}

		MemberInfo[] Resolve(Type valueType)
		{
			var type = GetTargetType();
			var name = GetPropertyName();
			if (type == null || string.IsNullOrEmpty(name) || GetTarget() == null && !targetCanBeNull)
			{
				return null;
			}

			// Each segment is looked up on the type of the previous member: "transform.position"
			// resolves transform to a Transform, then position to a Vector3.
			var names = name.Split('.');
			var path = new MemberInfo[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				path[i] = FindMember(type, names[i]);
				if (path[i] == null)
				{
					return null;
				}
				type = GetMemberType(path[i]);
			}

			// T fits if either type is assignable to the other or both are IConvertible. An int
			// member with T float is accepted and converted later; a Vector3 member with T string
			// is rejected.
			var convertible = typeof(IConvertible).IsAssignableFrom(type) && typeof(IConvertible).IsAssignableFrom(valueType);
			return valueType.IsAssignableFrom(type) || type.IsAssignableFrom(valueType) || convertible ? path : null;
		}

		static MemberInfo FindMember(Type type, string name)
		{
			for (; type != null; type = type.BaseType)
			{
				// Within one class, a property wins over a field with the same name.
				var property = type.GetProperty(name, Flags);
				if (property != null)
				{
					return property;
				}
				var field = type.GetField(name, Flags);
				if (field != null)
				{
					return field;
				}
			}
			return null;
		}

		static Type GetMemberType(MemberInfo member)
		{
			var field = member as FieldInfo;
			return field != null ? field.FieldType : ((PropertyInfo)member).PropertyType;
		}

		static object GetMemberValue(MemberInfo member, object obj)
		{
			var field = member as FieldInfo;
			return field != null ? field.GetValue(obj) : ((PropertyInfo)member).GetValue(obj, null);
		}

		object GetOwner()
		{
			var obj = GetTarget();
			for (int i = 0; i < _path.Length - 1 && obj != null; i++)
			{
				obj = GetMemberValue(_path[i], obj);
			}
			return obj;
		}

		public T GetValue<T>()
		{
			var owner = isInitialized ? GetOwner() : null;
			// A one-segment path is still read when the owner is null; a null owner further down
			// the path gives default(T).
			var value = owner == null && (!isInitialized || _path.Length > 1) ? null : GetMemberValue(_path[_path.Length - 1], owner);
			if (value == null)
			{
				return default(T);
			}
			return value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T));
		}

		public void SetValue(object value)
		{
			var member = _path[_path.Length - 1];
			var type = GetMemberType(member);
			if (value != null && !type.IsInstanceOfType(value))
			{
				// Mismatched values go through Convert.ChangeType: 2.5 written into an int field
				// becomes 2 by rounding to even.
				value = Convert.ChangeType(value, type);
			}

			var owner = GetOwner();
			var field = member as FieldInfo;
			if (field != null)
			{
				field.SetValue(owner, value);
			}
			else
			{
				((PropertyInfo)member).SetValue(owner, value, null);
			}

			// a struct owner is a boxed copy: store it back into its own owner, up the path
			for (int depth = _path.Length - 2; depth >= 0 && owner is ValueType; depth--)
			{
				// Each pass walks again from the target down to the parent at this depth. For
				// "transform.position.x", x is set on a boxed Vector3, and that box is then
				// written to position on the Transform; the Transform is not a struct, so the loop
				// stops there.
				var parent = GetTarget();
				for (int i = 0; i < depth && parent != null; i++)
				{
					parent = GetMemberValue(_path[i], parent);
				}
				field = _path[depth] as FieldInfo;
				if (field != null)
				{
					field.SetValue(parent, owner);
				}
				else
				{
					((PropertyInfo)_path[depth]).SetValue(parent, owner, null);
				}
				owner = parent;
			}
		}

		#endregion
	}
}
