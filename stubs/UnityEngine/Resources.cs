// Stand-in for UnityEngine.Resources: assets are JSON files under PlayerLoop.resourcesPath (src/Resources), loaded once and cached.
// Asset form, Resources/<path>.json loaded as "<path>" (case-insensitive):
//   ScriptableObject: {"$type":"Namespace.Type", "field": value, ...}  fields by name (public or [SerializeField]; else a settable property)
//   Prefab: {"name":"X" (children only; a prefab root is named after its file), "active":true, "layer":0, "tag":"T", "components":[{"$type":"Type", fields...}], "children":[<same form>]}
//     (Transform/RectTransform fields go in a component entry like {"$type":"RectTransform","sizeDelta":[200,50]})
//   Values: numbers, strings, bools, enums (name or number), arrays/lists, [Serializable] classes/structs as objects,
//     Vector2/3/4, Quaternion, Color, Rect as number arrays; {"$type":"T",...} picks a concrete type for an abstract field.
//   References: {"$ref":"Path/To/Asset"} (or just the path string) another resource; an art path with no file gives an empty
//     placeholder of the field's type (Sprite, Texture2D, AudioClip...); {"$path":"Child/Grandchild"} an object in the same
//     prefab ("" = its root; a component-typed field, or "$type":"T" beside "$path", gets that object's component); {"$type":"Sprite", ...} an inline new object.
//   Scene: Resources/Scenes/<name>.json = {"roots":[<prefab form>, ...]}; there "$path" starts at a root's name.
//   Any other file (or a JSON without "$type"/"components"/"children") loads as a TextAsset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		internal Object _asset;
		public Object asset { get { return _asset; } }
	}

	public static class Resources
	{
		internal static string _root;
		internal static string root { get { return _root ?? (_root = Path.Combine(AppContext.BaseDirectory, "Resources")); } }
		static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		/// <summary>
		/// A file that isn't JSON always loads as a TextAsset, so asking for an image as a
		/// Texture2D gives null here, unlike Unity, which imports it as a texture.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance) { return Adapt(LoadAsset(path, systemTypeInstance), systemTypeInstance); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		/// <summary>
		/// The request is complete on return and its asset is already loaded, unlike Unity, which
		/// finishes the load over later frames.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) { var r = new ResourceRequest { _asset = Load(path, type) }; r.Complete(); return r; }
		/// <summary>
		/// Nothing is released and the cache stays as it is, unlike Unity, which unloads assets no
		/// longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }

		internal static void Forget() { _cache.Clear(); }

		static string Norm(string path) { return (path ?? "").Replace('\\', '/').Trim().Trim('/'); }

		static string FindFile(string path)
		{
			path = Norm(path);
			if (path.Length == 0) return null;
			var full = Path.Combine(root, path);
			var dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
			{
				// case-insensitive folders
				var d = root;
				foreach (var part in Path.GetDirectoryName(path).Split('/', '\\'))
				{
					d = Directory.Exists(d) ? Directory.GetDirectories(d).FirstOrDefault(x => string.Equals(Path.GetFileName(x), part, StringComparison.OrdinalIgnoreCase)) : null;
					if (d == null) return null;
				}
				dir = d;
			}
			var name = Path.GetFileName(full);
			var files = Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)).ToArray();
			return files.FirstOrDefault(f => f.EndsWith(".json")) ?? files.FirstOrDefault();
		}

		internal static Object Adapt(Object o, Type t)
		{
			if (o == null || t.IsInstanceOfType(o)) return o;
			if (o is GameObject g && typeof(Component).IsAssignableFrom(t)) return g.GetComponent(t);
			if (o is Component c && t == typeof(GameObject)) return c.gameObject;
			return null;
		}

		internal static Object LoadAsset(string path, Type type)
		{
			string key = Norm(path).ToLowerInvariant();
			bool text = type == typeof(TextAsset);
			if (text) key += "#text";
			if (_cache.TryGetValue(key, out var cached) && Object.Alive(cached)) return cached;
			var file = FindFile(path);
			if (file == null) return null;
			string content = File.ReadAllText(file);
			var name = Path.GetFileNameWithoutExtension(file);
			if (!text && file.EndsWith(".json"))
			{
				try
				{
					using (var doc = JsonDocument.Parse(content, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
					{
						var e = doc.RootElement;
						if (e.ValueKind == JsonValueKind.Object && (Has(e, "components") || Has(e, "children") || Str(e, "$type") == "GameObject"))
						{
							var ctx = new Ctx { file = file };
							var go = Build(e, ctx, name);
							_cache[key] = go;
							ctx.Populate();
							return go;
						}
						if (e.ValueKind == JsonValueKind.Object && Has(e, "$type"))
						{
							var t = Engine.FindType(Str(e, "$type"));
							if (t == null) { Debug.LogError(file + ": unknown type " + Str(e, "$type")); return null; }
							var ctx = new Ctx { file = file };
							return New(t, e, ctx, o => { o.name = name; _cache[key] = o; });
						}
					}
				}
				catch (JsonException ex) { Debug.LogError(file + ": " + ex.Message); return null; }
			}
			var asset = new TextAsset(content) { name = name };
			_cache[key] = asset;
			return asset;
		}

		static bool Has(JsonElement e, string name) { return e.TryGetProperty(name, out _); }
		static string Str(JsonElement e, string name) { return e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null; }

		// a new object of type t (ScriptableObject, placeholder or other Object) with its fields from e
		static Object New(Type t, JsonElement e, Ctx ctx, Action<Object> init)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(t))
				return Engine.CreateScriptable(t, so => { init(so); Populate(so, e, ctx); });
			if (typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject) || t.IsAbstract)
			{
				Debug.LogError(ctx.file + ": cannot create a " + t.Name + " here");
				return null;
			}
			var o = (Object)Activator.CreateInstance(t, true);
			init(o);
			Populate(o, e, ctx);
			return o;
		}

		internal sealed class Ctx
		{
			public string file;
			public GameObject root;
			public List<GameObject> roots;
			public readonly List<KeyValuePair<Component, JsonElement>> pending = new List<KeyValuePair<Component, JsonElement>>();
			public void Populate()
			{
				foreach (var p in pending)
				{
					object target = p.Key;
					Resources.Populate(target, p.Value, this);
				}
				pending.Clear();
			}
		}

		// pass 1 of a prefab or scene object: the tree and its components (fields are set later by ctx.Populate)
		internal static GameObject Build(JsonElement e, Ctx ctx, string name)
		{
			var go = new GameObject(name ?? Str(e, "name") ?? "GameObject", false);
			if (ctx.root == null) ctx.root = go;
			if (e.TryGetProperty("active", out var a)) go._activeSelf = a.ValueKind != JsonValueKind.False;
			if (e.TryGetProperty("layer", out var l)) go.layer = l.GetInt32();
			if (Str(e, "tag") != null) go.tag = Str(e, "tag");
			var claimed = new HashSet<Component>();
			if (e.TryGetProperty("components", out var comps))
				foreach (var ce in comps.EnumerateArray())
				{
					var t = Engine.FindType(Str(ce, "$type"));
					if (t == null || !typeof(Component).IsAssignableFrom(t)) { Debug.LogError(ctx.file + ": unknown component type " + Str(ce, "$type")); continue; }
					var c = go._components.FirstOrDefault(x => x.GetType() == t && !claimed.Contains(x)) ?? Engine.AddComponent(go, t, true);
					if (c is Transform) c = go.transform;
					claimed.Add(c);
					ctx.pending.Add(new KeyValuePair<Component, JsonElement>(c, ce));
				}
			if (e.TryGetProperty("children", out var children))
				foreach (var ch in children.EnumerateArray())
				{
					var child = Build(ch, ctx, null);
					child.transform._parent = go.transform;
					go.transform._children.Add(child.transform);
				}
			return go;
		}

		internal static void Populate(object target, JsonElement e, Ctx ctx)
		{
			var type = target.GetType();
			foreach (var p in e.EnumerateObject())
			{
				if (p.Name.StartsWith("$")) continue;
				var f = Serializer.Field(type, p.Name);
				if (f != null) { f.SetValue(target, Read(p.Value, f.FieldType, ctx, 0)); continue; }
				var prop = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (prop != null && prop.CanWrite) { prop.SetValue(target, Read(p.Value, prop.PropertyType, ctx, 0)); continue; }
				Debug.LogWarning(ctx.file + ": " + type.Name + " has no field " + p.Name);
			}
		}

		static object Read(JsonElement e, Type t, Ctx ctx, int depth)
		{
			var k = e.ValueKind;
			if (k == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return k == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t == typeof(bool)) return k == JsonValueKind.True || (k == JsonValueKind.Number && e.GetDouble() != 0);
			if (t.IsEnum) return k == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
			if (t.IsPrimitive || t == typeof(decimal))
			{
				object n = k == JsonValueKind.String ? e.GetString() : e.TryGetInt64(out long i) ? (object)i : e.GetDouble();
				return Convert.ChangeType(n, t, CultureInfo.InvariantCulture);
			}
			if (typeof(Object).IsAssignableFrom(t)) return ReadRef(e, t, ctx);
			var el = Serializer.ElementType(t);
			if (el != null)
			{
				var items = k == JsonValueKind.Array ? e.EnumerateArray().Select(x => Read(x, el, ctx, depth + 1)).ToArray() : new object[0];
				var list = t.IsArray ? (System.Collections.IList)Array.CreateInstance(el, items.Length) : (System.Collections.IList)Activator.CreateInstance(t);
				for (int i = 0; i < items.Length; i++) if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
				return list;
			}
			if (t.IsValueType && k == JsonValueKind.Array)
			{
				var nums = e.EnumerateArray().Select(x => (object)x.GetSingle()).ToArray();
				var ctor = t.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == nums.Length && c.GetParameters().All(p => p.ParameterType == typeof(float)));
				if (ctor != null) return ctor.Invoke(nums);
				if (t == typeof(Color32)) return new Color32((byte)(float)nums[0], (byte)(float)nums[1], (byte)(float)nums[2], nums.Length > 3 ? (byte)(float)nums[3] : (byte)255);
			}
			if (k == JsonValueKind.Object)
			{
				var actual = Str(e, "$type") != null ? Engine.FindType(Str(e, "$type")) ?? t : t;
				if (actual.IsAbstract || actual.IsInterface) { Debug.LogError(ctx.file + ": no concrete type for " + t.Name); return null; }
				var obj = Activator.CreateInstance(actual, true);
				Serializer.FillDefaults(obj, depth + 1);
				Populate(obj, e, ctx);
				return obj;
			}
			Debug.LogWarning(ctx.file + ": cannot read " + e.GetRawText() + " as " + t.Name);
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}

		static Object ReadRef(JsonElement e, Type t, Ctx ctx)
		{
			string path = e.ValueKind == JsonValueKind.String ? e.GetString() : Str(e, "$ref");
			if (path != null)
			{
				var o = Adapt(LoadAsset(path, t), t);
				if (o != null) return o;
				if (typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject) || typeof(ScriptableObject).IsAssignableFrom(t) || t.IsAbstract)
				{
					Debug.LogWarning(ctx.file + ": missing resource " + path);
					return null;
				}
				string key = Norm(path).ToLowerInvariant();
				var placeholder = (Object)Activator.CreateInstance(t, true);
				placeholder.name = Path.GetFileName(Norm(path));
				_cache[key] = placeholder;
				return placeholder;
			}
			if (e.ValueKind != JsonValueKind.Object) return null;
			if (e.TryGetProperty("$path", out var pe))
			{
				var p = Norm(pe.GetString());
				GameObject go = null;
				if (ctx.roots != null)
				{
					var parts = p.Split(new[] { '/' }, 2);
					var r = ctx.roots.FirstOrDefault(x => x.name == parts[0]);
					go = r == null ? null : parts.Length == 1 ? r : r.transform.Find(parts[1])?.gameObject;
				}
				else if (ctx.root != null) go = p.Length == 0 ? ctx.root : ctx.root.transform.Find(p)?.gameObject;
				if (go == null) { Debug.LogWarning(ctx.file + ": no object at $path " + p); return null; }
				return Adapt(go, Engine.FindType(Str(e, "$type")) ?? t);
			}
			var type = Engine.FindType(Str(e, "$type")) ?? t;
			return New(type, e, ctx, o => o.name = Str(e, "name") ?? type.Name);
		}
	}
}
