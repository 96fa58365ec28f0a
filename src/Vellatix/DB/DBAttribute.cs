/*
 * Declares attributes that tag a class with named asset keys: text, typed object with file
 * extensions, scriptable object, texture, material and typed component. The object, texture,
 * material, text and component attributes may appear several times on one class. DBPrefabAttribute
 * and DBViewAttribute are component attributes with fixed keys "Prefab" and "View", and each
 * defaults its type to GameObject. "Prefab" is the same key that DBUtils.LoadPrefab passes to the
 * loader.
 */
using System;

namespace Vellatix
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class DBTextAttribute : Attribute
	{
		public readonly string key;
		
		public DBTextAttribute(string key)
		{
			this.key = key;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class DBObjectAttribute : Attribute
	{
		public readonly string key;
		public readonly string[] exts;
		public readonly Type type;

		/// <summary>
		/// exts is a params array. Passing no extensions gives an empty array, not null.
		/// </summary>
		public DBObjectAttribute(string key, Type type, params string[] exts)
		{
			this.key = key;
			this.type = type;
			this.exts = exts;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class DBScriptableObjectAttribute : DBObjectAttribute
	{
		/// <summary>
		/// Fixes the extension list to the single entry "asset".
		/// </summary>
		public DBScriptableObjectAttribute(string key, Type type) : base(key, type, new string[]{ "asset" })
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class DBTextureAttribute : Attribute
	{
		public readonly string key;
		
		public DBTextureAttribute(string key)
		{
			this.key = key;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class DBMaterialAttribute : Attribute
	{
		public readonly string key;
		
		public DBMaterialAttribute(string key)
		{
			this.key = key;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class DBComponentAttribute : Attribute
	{
		public readonly string key;
		public readonly Type type;

		public DBComponentAttribute(string key, Type type)
		{
			this.key = key;
			this.type = type;
		}
	}

	/// <summary>
	/// Declares its own usage without AllowMultiple, so a class can carry at most one prefab
	/// attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class DBPrefabAttribute : DBComponentAttribute
	{
		public DBPrefabAttribute() : base("Prefab", typeof(UnityEngine.GameObject))
		{
		}
		
		/// <summary>
		/// Keeps the "Prefab" key but lets the caller pick a component type instead of GameObject.
		/// </summary>
		public DBPrefabAttribute(Type type) : base("Prefab", type)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class DBViewAttribute : DBComponentAttribute
	{
		public DBViewAttribute() : base("View", typeof(UnityEngine.GameObject))
		{
		}
		
		/// <summary>
		/// Keeps the "View" key but lets the caller pick a component type instead of GameObject.
		/// </summary>
		public DBViewAttribute(Type type) : base("View", type)
		{
		}
	}
}
