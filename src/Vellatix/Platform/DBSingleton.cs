/*
 * Database item whose one instance is fetched from DB by its type's name.
 */
using UnityEngine;

namespace Vellatix {
	public abstract class DBSingleton<T> : DBItem {
		protected DBSingleton() { }

		public static string instanceName { get { return typeof(T).Name; } }

		public static T0 GetInstance<T0>() where T0 : DBSingleton<T0> {
			return DB.GetItem<T0>(instanceName);
		}
	}
}
