/*
 * ScriptableObject base for every catalog entry; it holds an optional store reference and exposes
 * its current settings through Registry.
 */
using Json = Vellatix.Json.Hash;
using UnityEngine;

namespace Vellatix
{
	public class DBItem : ScriptableObject
	{
		[Header("Default from DB")]
		[SerializeField]
		DBStore _store;
		
		public Json.Hash settings => Vellatix.Private.Registry.GetCurrent(this);
		
		public DBStore store => _store;
	}
}
