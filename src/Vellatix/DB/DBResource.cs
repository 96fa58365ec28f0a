/*
 * Component that links a GameObject to a DBItem and key. It keeps a static set of all live
 * instances, adding each in Awake and removing it in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix
{
	public class DBResource : MonoBehaviour
	{
		public DBItem	item;
		public string	key;

		static HashSet<DBResource> _resources = new HashSet<DBResource>();
		public static ICollection<DBResource> resources => _resources;

		void Awake()
		{
			_resources.Add(this);
		}

		void OnDestroy()
		{
			_resources.Remove(this);
		}
	}
}
