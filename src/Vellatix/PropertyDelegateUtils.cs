/*
 * Lets a property delegate field declare its expected source and value types, and adds typed
 * helpers that initialize a PropertyDelegateBase on first use. Get and Set log initialization
 * failures and call the delegate whatever the check returns. GetOrDefault, TryGet and TrySet stay
 * silent and fall back if an error is recorded, initialization fails, or read or write access is
 * missing.
 */
using System;

namespace Vellatix {

	public class PropertyDelegateSettingsAttribute : Attribute
	{
		public readonly Type sourceType, propertyType;

		public PropertyDelegateSettingsAttribute(Type sourceType, Type propertyType) {
			// Null types widen to object, so the parameterless form accepts any source and value.
			this.sourceType = sourceType ?? typeof(object);
			this.propertyType = propertyType ?? typeof(object);
		}

		public PropertyDelegateSettingsAttribute(Type propertyType) : this(null, propertyType) {
		}

		public PropertyDelegateSettingsAttribute() : this(null, null) {
		}
	}

	public static class PropertyDelegateUtils
	{
		#region Extensions

		static bool CheckInitialization<T>(PropertyDelegateBase property, bool log) {
			// Initialize runs only while no error is recorded and the delegate is not yet
			// initialized.
			return !property.error && (property.isInitialized || property.Initialize<T>(log));
		}

		public static T Get<T>(this PropertyDelegateBase property) {
			CheckInitialization<T>(property, true);
			return property.GetValue<T>();
		}

		public static T GetOrDefault<T>(this PropertyDelegateBase property, T defaultValue = default(T)) {
			return !CheckInitialization<T>(property, false) || !property.canRead
				? defaultValue
				: property.GetValue<T>();
		}

		public static void Set<T>(this PropertyDelegateBase property, T value) {
			CheckInitialization<T>(property, true);
			property.SetValue(value);
		}

		public static bool TryGet<T>(this PropertyDelegateBase property, out T value, T defaultValue = default(T)) {
			// Set before the check, so value holds the fallback whenever false is returned.
			value = defaultValue;
			if (CheckInitialization<T>(property, false) && property.canRead) {
				value = property.GetValue<T>();
				return true;
			}
			return false;
		}

		public static bool TrySet<T>(this PropertyDelegateBase property, T value) {
			if (CheckInitialization<T>(property, false) && property.canWrite) {
				property.SetValue(value);
				return true;
			}
			return false;
		}

		#endregion
	}
}
