// Stand-in for UnityEngine.GameObject, Component, Behaviour and ScriptableObject
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _live;
		internal bool _dontDestroy;
		internal int _scene;
		string _tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool live)
		{
			this.name = name;
			var t = new Transform();
			t._gameObject = this;
			_components.Add(t);
			if (live) Engine.MakeLive(this);
		}

		public Transform transform { get { return (Transform)_components[0]; } }
		public int layer { get; set; }
		/// <summary>
		/// Any string is taken as a tag here; Unity's setter throws for a tag not defined in the
		/// project, and its CompareTag logs an error for one.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = value; } }
		public bool CompareTag(string tag) { return _tag == tag; }
		public Scene scene { get { return new Scene(_dontDestroy ? -1 : _scene); } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy { get { return _activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy); } }
		[Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value) { Engine.SetActive(this, value); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType, true); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { foreach (var c in _components) if (type.IsInstanceOfType(c) && Alive(c)) return c; return null; }
		public T[] GetComponents<T>() { return Engine.Comps(this, typeof(T), false, 0).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return Engine.Comps(this, type, includeInactive, 1).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Engine.Comps(this, typeof(T), includeInactive, 1).Cast<T>().ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
		public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
		public Component GetComponentInParent(Type type, bool includeInactive = false) { return Engine.Comps(this, type, includeInactive, 2).FirstOrDefault(); }
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return Engine.Comps(this, typeof(T), includeInactive, 2).Cast<T>().ToArray(); }

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, options, 0); }

		public static GameObject Find(string name) { return Engine.FindGameObject(name); }
	}

	public class Component : Object
	{
		internal GameObject _gameObject;
		internal bool _awoken;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject == null ? null : _gameObject.transform; } }
		public override string name { get { return _gameObject == null ? base.name : _gameObject.name; } set { if (_gameObject != null) _gameObject.name = value; else base.name = value; } }
		public bool CompareTag(string tag) { return _gameObject.CompareTag(tag); }

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { _gameObject.GetComponentsInChildren(includeInactive, results); }
		public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(false); }

	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		internal bool _onEnabled;
		public bool enabled { get { return _enabled; } set { Engine.SetEnabled(this, value); } }
		public bool isActiveAndEnabled { get { return _onEnabled; } }
	}

	/// <summary>
	/// Empty here: Unity's ScriptableObject has CreateInstance and its own messages, none of which
	/// exist in this stub.
	/// </summary>
	public class ScriptableObject : Object
	{
	}
}
