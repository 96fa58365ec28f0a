/*
 * Animates a numeric property on a target component over time. Subclasses bind getter and setter
 * delegates by reflection in OnChange, and this class drives them from a coroutine that eases
 * along _valueFunc. Each ChangeTo or ChangeFromTo cancels the running change, so only the latest
 * request finishes. On finishing, it sends the message named in function to receiver and raises
 * valueChanged. Init must supply the target and property name before the first change.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Vellatix {
	/// <summary>
	/// Provides access to a value with smooth changes
	/// </summary>
	public abstract class SmoothValue : MonoBehaviour {
		[SerializeField]
		protected AnimationCurve _valueFunc = AnimationCurve.Linear(0f, 0f, 1f, 1f);

		[SerializeField]
		protected Component target = null;

		[SerializeField]
		protected string propertyName = null;

		[SerializeField]
		private bool _roundToInt = false;

		[SerializeField]
		private bool _useRealTime = false;

		[SerializeField]
		private float _defaultTime = 0.5f;

		[SerializeField]
		private bool _ignoreSame = false;

		/// <summary>
		/// NaN means no target has been set yet, so the first ChangeTo jumps straight to its value
		/// instead of animating from an unknown start.
		/// </summary>
		private float _targetValue = float.NaN;

		public GameObject receiver = null;

		public string function = null;

		//==================================================
		// EVENTS
		//==================================================

		public event Action valueChanged;

		//==================================================
		// PROPERTIES
		//==================================================

		public float targetValue {
			get { return _targetValue; }
			set {
				// With _ignoreSame, a target within 0.001 of the current one is dropped; otherwise
				// the change runs over _defaultTime.
				if (_ignoreSame && Math.Abs(_targetValue - value) < 0.001f) {
					return;
				}
				ChangeTo(value, _defaultTime);
			}
		}

		//==================================================
		// PUBLIC METHODS
		//==================================================

		public bool Init(Component target, string propertyName) {
			// Binds only once: returns false if a target is already set, whether by an earlier
			// Init or in the inspector.
			if (this.target != null) {
				return false;
			}
			this.target = target;
			this.propertyName = propertyName;
			return true;
		}

		public Coroutine ChangeFromTo(float start, float target, float duration) {
			// OnChange runs first so subclasses bind their delegates before SetValue or GetValue
			// is used. StopAllCoroutines then cancels any change in progress without calling
			// Finish for it.
			OnChange();
			StopAllCoroutines();
			SetValue(start);
			_targetValue = target;
			// A zero or negative duration snaps to the target and finishes in the same call,
			// returning null instead of a Coroutine.
			if (duration <= 0f) {
				SetValue(target);
				Finish();
				return null;
			}
			return StartCoroutine(C_Change(duration));
		}

		public Coroutine ChangeTo(float target, float duration) {
			OnChange();
			StopAllCoroutines();
			if (duration <= 0f || float.IsNaN(_targetValue)) {
				_targetValue = target;
				SetValue(target);
				Finish();
				return null;
			}
			_targetValue = target;
			return StartCoroutine(C_Change(duration));
		}

		//==================================================
		// OVERRIDE METHODS
		//==================================================

		protected virtual void OnChange() {
		}

		//==================================================
		// UTILS
		//==================================================

		private float GetTime() {
			return _useRealTime ? Time.realtimeSinceStartup : Time.time;
		}

		private IEnumerator C_Change(float duration) {
			// Captures the target and start value once. Example with a linear curve from 0 to 0.4
			// over 1 s: at 0.5 s, t is 0.5 and the value is 0.2.
			float target = _targetValue;
			float startTime = GetTime();
			float startValue = GetValue();
			while (GetTime() - startTime < duration) {
				float t = (GetTime() - startTime) / duration;
				float v = Mathf.Lerp(startValue, target, _valueFunc.Evaluate(t));
				if (_roundToInt) {
					v = Mathf.RoundToInt(v);
				}
				SetValue(v);
				yield return new WaitForEndOfFrame();
			}
			// The exact target is set after the loop, since the last sampled frame usually stops
			// short of t = 1.
			SetValue(target);
			Finish();
		}

		private void Finish() {
			if (receiver != null && !string.IsNullOrEmpty(function)) {
				receiver.SendMessage(function);
			}
			System.Action changed = valueChanged;
			if (changed != null) {
				changed();
			}
		}

		//==================================================
		// STATIC METHODS
		//==================================================

		public static bool CheckGetPropertyDelegate<T>(ref Func<T> del, string propertyName, object target, bool throwOnBindFailure = true) {
			if (string.IsNullOrEmpty(propertyName) || target == null) {
				del = null;
				return false;
			}
			// Reuses a delegate already bound to this target object without looking at the
			// property name, so rebinding happens only when the target changes.
			if (del != null && del.Target == target) {
				return true;
			}
			del = CreateGetPropertyDelegate<T>(propertyName, target, throwOnBindFailure);
			return true;
		}

		public static bool CheckSetPropertyDelegate<T>(ref Action<T> del, string propertyName, object target, bool throwOnBindFailure = true) {
			if (string.IsNullOrEmpty(propertyName) || target == null) {
				del = null;
				return false;
			}
			if (del != null && del.Target == target) {
				return true;
			}
			del = CreateSetPropertyDelegate<T>(propertyName, target, throwOnBindFailure);
			return true;
		}

		public static Func<T> CreateGetPropertyDelegate<T>(string propertyName, object target, bool throwOnBindFailure = true) {
			var prop = target.GetType().GetProperty(propertyName);
			if (prop == null) {
				return null;
			}
			// With throwOnBindFailure false, CreateDelegate returns null instead of throwing when
			// the getter does not match Func<T>.
			return (Func<T>)System.Delegate.CreateDelegate(typeof(Func<T>), target, prop.GetGetMethod(), throwOnBindFailure);
		}

		public static Action<T> CreateSetPropertyDelegate<T>(string propertyName, object target, bool throwOnBindFailure = true) {
			var prop = target.GetType().GetProperty(propertyName);
			if (prop == null) {
				return null;
			}
			return (Action<T>)System.Delegate.CreateDelegate(typeof(Action<T>), target, prop.GetSetMethod(), throwOnBindFailure);
		}

		//==================================================
		// ABSTRACT METHODS
		//==================================================

		protected abstract float GetValue();

		protected abstract void SetValue(float v);
	}
}
