/*
 * Serializable pair of an amount and a float multiplier, both marked as database meta fields.
 */
using UnityEngine;

namespace Vellatix.Duels
{
	[System.Serializable]
	public class ActionLevelInfo
	{
		[DBItemMetaField]
		public int amount;
		[DBItemMetaField]
		public float multiplier;
	}
}
