/*
 * Finds the method that supplies selectable members for a field, binds it as a Func<Type,
 * MemberInfo[]> and applies it. The filter is the first public method of the field's declaring
 * type whose TypeMemberFilterAttribute name is empty or matches the field. With no such method,
 * the filter returns an empty array. The one-argument GetMembers applies the filter to every
 * application type and caches the combined array per field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Vellatix
{
	[Serializable]
	public class TypeMemberData
	{
		public string typeName, memberName;
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class TypeMemberFilterAttribute : Attribute
	{
		public readonly string fieldName;
		public TypeMemberFilterAttribute() : this(null) { }
		public TypeMemberFilterAttribute(string field) {
			fieldName = field;
		}

		public bool Available(FieldInfo fieldInfo) {
			// An empty name matches every field of the class, so one unnamed filter serves all its
			// fields.
			return string.IsNullOrEmpty(fieldName) || fieldInfo.Name == fieldName;
		}

		public static bool Available(MethodInfo methodInfo, FieldInfo fieldInfo)
		{
			var attribute = methodInfo.GetAttribute<TypeMemberFilterAttribute>();
			return attribute != null && attribute.Available(fieldInfo);
		}

		public static MethodInfo GetFilterMethod(FieldInfo fieldInfo)
		{
			var type = fieldInfo.DeclaringType;
			return type.GetMethods().FirstOrDefault(m => {
				return Available(m, fieldInfo);
			});
		}

		public static Func<Type, MemberInfo[]> GetFilter(object target, FieldInfo fieldInfo)
		{
			var filter = new Func<Type, MemberInfo[]>((t) => ArrayUtils.EmptyArray<MemberInfo>());
			var method = GetFilterMethod(fieldInfo);
			if (method != null) {
				// Static filters are bound without an instance and instance filters use target;
				// binding throws if the signature does not fit.
				var instance = !method.IsStatic ? target : null;
				filter = method.CreateDelegate<Func<Type, MemberInfo[]>>(instance, throwOnBindFailure: true);
			}

			return filter;
		}

		public static MemberInfo[] GetMembers(object target, FieldInfo fieldInfo, Type type)
		{
			var filter = GetFilter(target, fieldInfo);
			return filter(type);
		}

		static readonly Dictionary<FieldInfo, MemberInfo[]> _cache = new Dictionary<FieldInfo, MemberInfo[]>();

		public static ICollection<MemberInfo> GetMembers(FieldInfo fieldInfo)
		{
			MemberInfo[] members;
			if (!_cache.TryGetValue(fieldInfo, out members))
			{
				// The result is computed once per FieldInfo and kept in the static dictionary for
				// the life of the process.
				var filter = GetFilter(null, fieldInfo);
				members = ReflectionUtils.GetAppTypes().SelectMany(t => filter(t)).ToArray();
				_cache.Add(fieldInfo, members);
			}
			return members;
		}
	}
}
