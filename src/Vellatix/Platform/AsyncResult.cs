/*
 * Carries either an error message or a result for callback-based async calls. Return and Error
 * build one and invoke the callback, and do nothing when the callback is null.
 */
using System;
using UnityEngine;

namespace Vellatix {
	public class AsyncResult<T> {
		public readonly string error;
		public readonly T result;

		public AsyncResult(string error, T result) {
			this.error  = error;
			this.result = result;
		}

		/// <summary>
		/// A null or empty error means success, so the null that Return passes counts as success.
		/// </summary>
		public bool isError { get { return !error.IsNullOrEmpty(); } }

		public void Check(Action callback) {
			// Check only logs an error and skips the callback. Throw raises it as an exception
			// instead.
			if(isError) {
				Debug.Log(error);
			} else {
				callback();
			}
		}

		public void Throw() {
			if(isError) {
				throw new Exception(error);
			}
		}
	}

	public static class AsyncCallbackUtils  {
		public static void Return<T>(this AsyncCallback<T> action, T result) {
			if(action == null) return;

			action(new AsyncResult<T>(null, result));
		}

		public static void Error<T>(this AsyncCallback<T> action, string error) {
			if(action == null) return;

			action(new AsyncResult<T>(error, default(T)));
		}
	}
}
