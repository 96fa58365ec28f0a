/*
 * Adds batch calls on MessageDelegate arrays. Invoke logs a warning for each delegate that finds
 * no method to call. TryInvoke accepts a null array or null entries and ignores the results.
 * MessageDelegateSettingsAttribute only carries an optional argument type.
 */
using System;
using UnityEngine;

namespace Vellatix {

	public class MessageDelegateSettingsAttribute : Attribute
	{
		public readonly Type argumentType;

		public MessageDelegateSettingsAttribute(Type argumentType = null) {
			this.argumentType = argumentType;
		}
	}

	public static class MessageDelegateUtils
	{
		#region Extensions

		public static void Invoke<T>(this T[] messages, params object[] args) where T : MessageDelegate {
			foreach (var message in messages) {
				if (!message.Invoke(args)) {
					Debug.LogWarning("Cant invoke message");
				}
			}
		}

		public static void TryInvoke(this MessageDelegate[] messages, params object[] args) {
			if (messages == null) return;

			foreach (var message in messages) {
				if (message != null) message.Invoke(args);
			}
		}

		#endregion
	}
}
