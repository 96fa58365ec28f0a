// Stand-in for the engine's bookkeeping: live objects, messages by reflection, activation, destruction and Instantiate
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	static class Engine
	{
		internal static readonly List<Object> _live = new List<Object>();
		internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
		static readonly List<Object> _destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> _timed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// ---- messages
		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			lock (_methods)
			{
				if (_methods.TryGetValue(key, out var m)) return m;
				for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
					m = t.GetMethods(Members).Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
						.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
				_methods[key] = m;
				return m;
			}
		}

		internal static void Call(Object target, MethodInfo m, object arg)
		{
			try
			{
				var r = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (r is IEnumerator e && target is MonoBehaviour mb && Object.Alive(mb)) Coroutines.Start(mb, e, m.Name);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
			catch (ArgumentException e) { Debug.LogException(e, target); }
		}

		internal static void Message(Object target, string name)
		{
			var m = FindMethod(target.GetType(), name);
			if (m != null) Call(target, m, null);
		}

		internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options, int mode)
		{
			bool found = false;
			foreach (var g in Tree(go, mode).ToArray())
			{
				if (!g.activeInHierarchy) continue;
				foreach (var c in g._components.ToArray())
				{
					if (!(c is MonoBehaviour) || !Object.Alive(c)) continue;
					var m = FindMethod(c.GetType(), name);
					if (m == null) continue;
					found = true;
					Call(c, m, value);
				}
			}
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static IEnumerable<GameObject> Tree(GameObject go, int mode)
		{
			if (mode == 2) { for (var t = go.transform; t != null; t = t._parent) yield return t.gameObject; yield break; }
			yield return go;
			if (mode == 1) foreach (var c in go.transform._children.ToArray()) foreach (var g in Tree(c.gameObject, 1)) yield return g;
		}

		// ---- components
		internal static IEnumerable<Component> Comps(GameObject go, Type type, bool includeInactive, int mode)
		{
			foreach (var g in Tree(go, mode))
			{
				if (mode != 0 && !includeInactive && !g.activeInHierarchy) continue;
				foreach (var c in g._components) if (type.IsInstanceOfType(c) && Object.Alive(c)) yield return c;
			}
		}

		internal static Component AddComponent(GameObject go, Type type, bool requires)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
				throw new ArgumentException("AddComponent asking for invalid type " + type);
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(go.transform is RectTransform)) ReplaceTransform(go);
				return go.transform;
			}
			if (requires)
				foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
					foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
						if (t != null && go.GetComponent(t) == null) AddComponent(go, t, true);
			var c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = go;
			go._components.Add(c);
			Serializer.FillDefaults(c, 0);
			if (go._live)
			{
				Register(c);
				if (go.activeInHierarchy) Wake(c);
			}
			return c;
		}

		static void ReplaceTransform(GameObject go)
		{
			var old = go.transform;
			var rt = new RectTransform { _gameObject = go };
			rt.CopyFrom(old);
			rt._parent = old._parent;
			if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
			foreach (var c in old._children) { c._parent = rt; rt._children.Add(c); }
			go._components[0] = rt;
			old._destroyed = true;
			if (go._live) Register(rt);
		}

		static void Register(Component c)
		{
			_live.Add(c);
			if (c is MonoBehaviour mb) _behaviours.Add(mb);
		}

		internal static void MakeLive(GameObject go)
		{
			go._live = true;
			if (go.transform._parent == null) go._scene = SceneManager._active;
			_live.Add(go);
			foreach (var c in go._components) Register(c);
			foreach (var t in go.transform._children) MakeLive(t.gameObject);
		}

		// ---- activation
		static void Wake(Component c)
		{
			if (!c._awoken) { c._awoken = true; Message(c, "Awake"); }
			if (c is Behaviour b && b._enabled && !b._onEnabled && Object.Alive(c) && c._gameObject.activeInHierarchy) Enable(b);
		}

		static void Enable(Behaviour b)
		{
			b._onEnabled = true;
			Message(b, "OnEnable");
			if (b is MonoBehaviour mb && !mb._started && !_pendingStart.Contains(mb)) _pendingStart.Add(mb);
		}

		static void Disable(Behaviour b)
		{
			b._onEnabled = false;
			Message(b, "OnDisable");
		}

		internal static void Activate(GameObject go)
		{
			if (!go._live || !go.activeInHierarchy) return;
			foreach (var c in go._components.ToArray())
			{
				if (!go.activeInHierarchy || !Object.Alive(go)) return;
				if (Object.Alive(c)) Wake(c);
			}
			foreach (var t in go.transform._children.ToArray()) Activate(t.gameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (var c in go._components.ToArray())
			{
				if (c is Behaviour b && b._onEnabled) Disable(b);
				if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
			}
			foreach (var t in go.transform._children.ToArray()) Deactivate(t.gameObject);
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (!go._live) return;
			bool now = go.activeInHierarchy;
			if (!wasActive && now) Activate(go);
			else if (wasActive && !now) Deactivate(go);
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go._activeSelf == value) return;
			bool was = go.activeInHierarchy;
			go._activeSelf = value;
			ActiveChanged(go, was);
		}

		internal static void SetEnabled(Behaviour b, bool value)
		{
			if (b._enabled == value) return;
			b._enabled = value;
			var go = b._gameObject;
			if (go == null || !go._live || !b._awoken || !go.activeInHierarchy || !Object.Alive(b)) return;
			if (value && !b._onEnabled) Enable(b);
			else if (!value && b._onEnabled) Disable(b);
		}

		// ---- frame phases (called by PlayerLoop)
		internal static void RunStarts()
		{
			for (int pass = 0; pass < 16 && _pendingStart.Count > 0; pass++)
			{
				var list = _pendingStart.ToArray();
				_pendingStart.Clear();
				foreach (var mb in list)
				{
					if (!Object.Alive(mb) || mb._started) continue;
					if (!mb._onEnabled) continue;
					mb._started = true;
					Message(mb, "Start");
				}
			}
		}

		// onEach: told which behaviour is about to receive the message
		internal static void RunMessage(string name, bool startedOnly = true, Action<MonoBehaviour> onEach = null)
		{
			foreach (var mb in _behaviours.ToArray())
				if ((mb._started || !startedOnly) && mb._onEnabled && !mb._destroyed)
				{
					var m = FindMethod(mb.GetType(), name);
					if (m == null || m.GetParameters().Length != 0) continue;
					onEach?.Invoke(mb);
					Call(mb, m, null);
				}
		}

		// ---- destruction
		internal static void Destroy(Object obj, float t)
		{
			if (!Object.Alive(obj)) return;
			if (t > 0f) _timed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			else if (!_destroyQueue.Contains(obj)) _destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			if (obj is GameObject go) DestroyObject(go, true);
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed: destroy the GameObject instead.");
			else if (obj is Component c)
			{
				if (c is Behaviour b && b._onEnabled) Disable(b);
				if (c._awoken) Message(c, "OnDestroy");
				if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
				c._destroyed = true;
				c._gameObject._components.Remove(c);
			}
			else
			{
				if (obj is ScriptableObject) { Message(obj, "OnDisable"); Message(obj, "OnDestroy"); }
				obj._destroyed = true;
			}
		}

		static void DestroyObject(GameObject go, bool top)
		{
			if (top && go._live && go.activeInHierarchy) Deactivate(go);
			foreach (var c in go._components.ToArray())
				if (c._awoken && !c._destroyed && !(c is Transform)) Message(c, "OnDestroy");
			foreach (var t in go.transform._children.ToArray()) DestroyObject(t.gameObject, false);
			foreach (var c in go._components)
			{
				if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
				c._destroyed = true;
			}
			go._destroyed = true;
			var p = go.transform._parent;
			if (top && p != null) p._children.Remove(go.transform);
		}

		internal static void RunDestroys()
		{
			for (int i = 0; i < _timed.Count; i++)
				if (Time.time >= _timed[i].Value) { var o = _timed[i].Key; _timed.RemoveAt(i--); DestroyNow(o); }
			for (int pass = 0; pass < 8 && _destroyQueue.Count > 0; pass++)
			{
				var list = _destroyQueue.ToArray();
				_destroyQueue.Clear();
				foreach (var o in list) DestroyNow(o);
			}
			_live.RemoveAll(o => o._destroyed);
			_behaviours.RemoveAll(o => o._destroyed);
		}

		internal static void Clear()
		{
			foreach (var go in Roots()) DestroyNow(go);
			foreach (var o in _live.ToArray()) DestroyNow(o);
			_live.Clear(); _behaviours.Clear(); _pendingStart.Clear(); _destroyQueue.Clear(); _timed.Clear();
			Coroutines._all.Clear();
		}

		internal static void DontDestroy(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			// A child marks its whole root as kept, with no warning, while Unity warns that
			// DontDestroyOnLoad only works for root GameObjects.
			if (go != null) go.transform.root.gameObject._dontDestroy = true;
		}

		// ---- finding
		internal static IEnumerable<GameObject> Roots()
		{
			return _live.OfType<GameObject>().Where(g => !g._destroyed && g.transform._parent == null).ToArray();
		}

		internal static IEnumerable<Object> Find(Type type, bool includeInactive)
		{
			foreach (var o in _live.ToArray())
			{
				if (o._destroyed || !type.IsInstanceOfType(o)) continue;
				var go = o as GameObject ?? (o as Component)?._gameObject;
				if (go != null && !includeInactive && !go.activeInHierarchy) continue;
				yield return o;
			}
		}

		internal static GameObject FindGameObject(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var r in Roots())
					if (r.name == parts[0] && r.activeInHierarchy)
					{
						var t = parts.Length == 1 ? r.transform : r.transform.Find(parts[1]);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			return Find(typeof(GameObject), false).Cast<GameObject>().FirstOrDefault(g => g.name == name);
		}

		internal static Type FindType(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			lock (_types)
			{
				if (_types.TryGetValue(name, out var t)) return t;
				var asms = AppDomain.CurrentDomain.GetAssemblies();
				t = asms.Select(a => a.GetType(name)).FirstOrDefault(x => x != null)
					?? typeof(Object).Assembly.GetType("UnityEngine." + name)
					?? asms.SelectMany(Types).FirstOrDefault(x => x.Name == name);
				if (t != null) _types[name] = t;
				return t;
			}
		}

		static IEnumerable<Type> Types(Assembly a)
		{
			try { return a.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); }
		}

		// ---- Instantiate
		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?._gameObject;
			if (src == null)
			{
				if (original is ScriptableObject)
					return CreateScriptable(original.GetType(), so => { Serializer.CopyFields(original, so, null); so.name = original.name + "(Clone)"; });
				var o = Serializer.ShallowCopy(original);
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<Object, Object>();
			var copy = CloneTree(src, map);
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) Serializer.CopyFields(c, pair.Value, map);
			copy.name = src.name + "(Clone)";
			if (parent != null) copy.transform.SetParent(parent, worldStays);
			if (pos.HasValue) { copy.transform.position = pos.Value; copy.transform.rotation = rot.Value; }
			MakeLive(copy);
			if (parent != null) copy._scene = parent.root.gameObject._scene;
			Activate(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false) { _activeSelf = src._activeSelf, layer = src.layer, tag = src.tag };
			map[src] = go;
			if (src.transform is RectTransform) ReplaceTransform(go);
			go.transform.CopyFrom(src.transform);
			map[src.transform] = go.transform;
			foreach (var c in src._components)
			{
				if (c is Transform || !Object.Alive(c)) continue;
				var d = (Component)Activator.CreateInstance(c.GetType(), true);
				d._gameObject = go;
				if (c is Behaviour b) ((Behaviour)d)._enabled = b._enabled;
				go._components.Add(d);
				map[c] = d;
			}
			foreach (var t in src.transform._children)
			{
				var child = CloneTree(t.gameObject, map);
				child.transform._parent = go.transform;
				go.transform._children.Add(child.transform);
			}
			return go;
		}

		internal static ScriptableObject CreateScriptable(Type type, Action<ScriptableObject> fill)
		{
			if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("Instance of " + type + " couldn't be created because it is not a ScriptableObject type.");
				return null;
			}
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Serializer.FillDefaults(so, 0);
			fill?.Invoke(so);
			_live.Add(so);
			Message(so, "Awake");
			Message(so, "OnEnable");
			return so;
		}
	}
}
