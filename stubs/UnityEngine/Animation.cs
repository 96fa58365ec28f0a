// Stand-in for Unity's animation (Animator and controllers, legacy Animation, clips, curves, StateMachineBehaviour): no poses; a trigger enters its state next frame and leaves it after its clip's length, calling the controller's behaviours and sending the clip's events to the Animator's object
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		[SerializeField] float _length = 1f;
		[SerializeField] internal AnimationEvent[] _events = new AnimationEvent[0];
		public float length { get { return _length; } set { _length = value; } }
	}

	// a clip's event: the method called on the Animator's object when the state has played `time` seconds
	[Serializable]
	public sealed class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	// evaluated piecewise linearly between its keys
	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] Keyframe[] _keys = new Keyframe[0];

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { _keys = keys ?? new Keyframe[0]; }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		public float Evaluate(float time)
		{
			if (_keys.Length == 0) return 0f;
			if (time <= _keys[0].time) return _keys[0].value;
			for (int i = 1; i < _keys.Length; i++)
				if (time < _keys[i].time)
				{
					var a = _keys[i - 1]; var b = _keys[i];
					return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
				}
			return _keys[_keys.Length - 1].value;
		}
	}

	public struct AnimatorStateInfo
	{
		internal int _hash;
		public int shortNameHash { get { return _hash; } }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class RuntimeAnimatorController : Object
	{
		[SerializeField] AnimationClip[] _clips = new AnimationClip[0];
		[SerializeField] StateMachineBehaviour[] _behaviours = new StateMachineBehaviour[0];
		public virtual AnimationClip[] animationClips { get { return (AnimationClip[])_clips.Clone(); } }
		internal virtual StateMachineBehaviour[] behaviours { get { return _behaviours; } }

		internal virtual AnimationClip StateClip(string state)
		{
			foreach (var c in _clips) if (c != null && c.name == state) return c;
			return null;
		}
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		[SerializeField] RuntimeAnimatorController _controller;
		readonly Dictionary<AnimationClip, AnimationClip> _overrides = new Dictionary<AnimationClip, AnimationClip>();

		public AnimatorOverrideController() { }
		public AnimatorOverrideController(RuntimeAnimatorController controller) { _controller = controller; }

		AnimationClip[] originals { get { return _controller == null ? new AnimationClip[0] : _controller.animationClips; } }
		public int overridesCount { get { return originals.Length; } }

		public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides)
		{
			overrides.Clear();
			foreach (var c in originals) overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(c, _overrides.TryGetValue(c, out var o) ? o : null));
		}

		public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
		{
			foreach (var p in overrides) if (p.Key != null) _overrides[p.Key] = p.Value;
		}

		AnimationClip Effective(AnimationClip c) { return _overrides.TryGetValue(c, out var o) && o != null ? o : c; }
		public override AnimationClip[] animationClips { get { return Array.ConvertAll(originals, Effective); } }
		internal override StateMachineBehaviour[] behaviours { get { return _controller == null ? new StateMachineBehaviour[0] : _controller.behaviours; } }

		internal override AnimationClip StateClip(string state)
		{
			foreach (var c in originals) if (c != null && c.name == state) return Effective(c);
			return _controller == null ? null : _controller.StateClip(state);
		}
	}

	public sealed class Animator : Behaviour
	{
		static readonly Dictionary<int, string> _names = new Dictionary<int, string>();
		static readonly List<Animator> _running = new List<Animator>();
		static GameObject _driver;

		[SerializeField] RuntimeAnimatorController _controller;
		[SerializeField] bool _applyRootMotion;
		readonly Dictionary<int, object> _params = new Dictionary<int, object>();
		string _next;
		bool _once;
		AnimatorStateInfo _state;
		float _exitAt, _enteredAt;
		AnimationClip _clip;
		int _fired;

		public RuntimeAnimatorController runtimeAnimatorController { get { return _controller; } set { _controller = value; } }
		public bool applyRootMotion { get { return _applyRootMotion; } set { _applyRootMotion = value; } }
		/// <summary>
		/// Always zero and identity here, whereas Unity reports the root-motion movement of the
		/// last evaluated frame.
		/// </summary>
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public Quaternion deltaRotation { get { return Quaternion.identity; } }

		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char ch in name) h = (h ^ ch) * 16777619;
			lock (_names) _names[(int)h] = name;
			return (int)h;
		}

		/// <summary>
		/// The value is only stored and no state reacts to it, whereas in Unity bool parameters
		/// drive the controller's transitions.
		/// </summary>
		public void SetBool(string name, bool value) { _params[StringToHash(name)] = value; }
		/// <summary>
		/// The trigger's name is taken as the name of a state to enter, unlike Unity, where a
		/// trigger is a parameter that fires transitions.
		/// </summary>
		public void SetTrigger(string name) { Enter(name, true); }
		public void SetTrigger(int id) { if (_names.TryGetValue(id, out var name)) Enter(name, true); }
		/// <summary>
		/// The layer argument is ignored in this stub, unlike Unity, which plays the state on the
		/// given layer.
		/// </summary>
		public void Play(string stateName, int layer = -1) { Enter(stateName, false); }

		// a triggered state plays its clip once; a state played directly stays until the next one
		void Enter(string stateName, bool once)
		{
			_next = stateName;
			_once = once;
			if (!_running.Contains(this)) _running.Add(this);
			if (!Alive(_driver))
			{
				_driver = new GameObject("~AnimatorDriver") { hideFlags = HideFlags.HideAndDontSave };
				DontDestroyOnLoad(_driver);
				_driver.AddComponent<AnimatorDriver>();
			}
		}

		void Tick()
		{
			if (_state._hash != 0 && _clip != null)
				for (; _fired < _clip._events.Length && Time.time - _enteredAt >= _clip._events[_fired].time; _fired++)
					gameObject.SendMessage(_clip._events[_fired].functionName, SendMessageOptions.DontRequireReceiver);
			if (_state._hash != 0 && (_next != null || Time.time >= _exitAt))
			{
				var left = _state;
				_state = default(AnimatorStateInfo);
				Notify(left, false);
			}
			if (_next != null)
			{
				_clip = _controller == null ? null : _controller.StateClip(_next);
				_state = new AnimatorStateInfo { _hash = StringToHash(_next) };
				_enteredAt = Time.time;
				_fired = 0;
				_exitAt = _once ? Time.time + (_clip == null ? 1f : _clip.length) : float.MaxValue;
				_next = null;
				Notify(_state, true);
			}
		}

		void Notify(AnimatorStateInfo info, bool enter)
		{
			if (_controller == null) return;
			// Every behaviour of the controller is called for every state, unlike Unity, which
			// calls only the behaviours attached to the state, or its state machine, being entered
			// or left.
			foreach (var b in _controller.behaviours)
				if (b != null)
				{
					if (enter) b.OnStateEnter(this, info, 0);
					else b.OnStateExit(this, info, 0);
				}
		}

		internal static void TickAll()
		{
			foreach (var a in _running.ToArray())
			{
				if (!Alive(a)) { _running.Remove(a); continue; }
				if (!a.isActiveAndEnabled) continue;
				a.Tick();
				if (a._state._hash == 0 && a._next == null) _running.Remove(a);
			}
		}
	}

	sealed class AnimatorDriver : MonoBehaviour
	{
		void Update() { Animator.TickAll(); }
	}

	public sealed class AnimationState
	{
		internal AnimationClip _clip;
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float length { get { return _clip == null ? 0f : _clip.length; } }
	}

	public sealed class Animation : Behaviour
	{
		[SerializeField] AnimationClip _clip;
		readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
		AnimationState _playing;
		float _end;

		public AnimationClip clip { get { return _clip; } set { _clip = value; } }

		public AnimationState this[string name]
		{
			get
			{
				if (!_states.TryGetValue(name, out var s) && _clip != null && _clip.name == name) _states[name] = s = new AnimationState { _clip = _clip };
				return s;
			}
		}

		public void AddClip(AnimationClip clip, string newName) { _states[newName] = new AnimationState { _clip = clip }; }

		public bool isPlaying { get { return _playing != null && Time.time < _end; } }

		public bool Play() { return _clip != null && Play(_clip.name); }
		public bool Play(string animation)
		{
			var s = this[animation];
			if (s == null) return false;
			_playing = s;
			_end = s.speed <= 0f ? float.MaxValue : Time.time + Mathf.Max(0f, s.length - s.time) / s.speed;
			return true;
		}

		public void Stop()
		{
			_playing = null;
			foreach (var s in _states.Values) s.time = 0f;
		}
	}
}
