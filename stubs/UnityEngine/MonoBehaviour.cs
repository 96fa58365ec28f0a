// Stand-in for UnityEngine.MonoBehaviour, coroutines and their yield instructions
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _started;
		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return Coroutines.Start(this, e, methodName);
		}
		public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, c => c == routine); }
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c._method == methodName); }
		public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }


		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal string _method;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _wait;
		internal float _until;
		internal int _frame;
		internal bool _done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}




	public class AsyncOperation : YieldInstruction
	{
		internal bool _done;
		internal float _progress;
		public bool isDone { get { return _done; } }
		public float progress { get { return _done ? 1f : _progress; } }
		/// <summary>
		/// Setting this has no effect here; in Unity, false holds a scene load at progress 0.9
		/// until it is set back to true.
		/// </summary>
		public bool allowSceneActivation { get; set; } = true;
		/// <summary>
		/// A handler added after the operation is done is never called here; Unity calls such a
		/// handler at once.
		/// </summary>
		public event Action<AsyncOperation> completed;
		internal void Complete() { _done = true; _progress = 1f; completed?.Invoke(this); }
	}

	// the scheduler of coroutines, stepped by PlayerLoop
	static class Coroutines
	{
		internal static readonly List<Coroutine> _all = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner._gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { _owner = owner, _method = method };
			c._stack.Push(routine);
			_all.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (var c in _all) if (c._owner == (object)owner && match(c)) c._done = true;
		}

		internal static void StopAll(MonoBehaviour owner) { Stop(owner, c => true); }

		static void Step(Coroutine c)
		{
			c._wait = null;
			while (!c._done)
			{
				var top = c._stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, c._owner); c._done = true; return; }
				if (c._done) return;
				if (!moved)
				{
					c._stack.Pop();
					if (c._stack.Count == 0) c._done = true;
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested) { c._stack.Push(nested); continue; }
				if (y is Coroutine other && other._done) continue;
				if (y is AsyncOperation op && op.isDone) continue;
				c._wait = y;
				c._frame = Time.frameCount + 1;
				if (y is WaitForSeconds w) c._until = Time.time + w._seconds;
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			var w = c._wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= c._until;
			if (w is Coroutine other) return other._done;
			if (w is AsyncOperation op) return op.isDone;
			// Anything else, WaitForFixedUpdate included, resumes on the next frame; Unity resumes
			// WaitForFixedUpdate after the next physics step.
			return Time.frameCount >= c._frame;
		}

		internal static void Run(bool endOfFrame)
		{
			var snapshot = _all.ToArray();
			foreach (var c in snapshot)
			{
				if (c._done) continue;
				if (!Object.Alive(c._owner) || !Object.Alive(c._owner._gameObject)) { c._done = true; continue; }
				if (Ready(c, endOfFrame)) Step(c);
			}
			_all.RemoveAll(c => c._done);
		}
	}
}
