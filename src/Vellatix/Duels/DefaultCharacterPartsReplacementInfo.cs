/*
 * Database item with replacement parts and a damage-type override; GetReplacementPart returns the
 * first part of the given type only when enabled, otherwise null.
 */
using System.Linq;
using UnityEngine;
using Vellatix.Json;

namespace Vellatix.Duels
{
	public class DefaultCharacterPartsReplacementInfo : DBItem
	{
		[SerializeField]
		private bool _enabled;

		public CharacterPartInfo[] replacementParts;

		public DamageType overridedDamageType;

		public bool isEnabled
		{
			get
			{
				return _enabled;
			}
		}

		public CharacterPartInfo GetReplacementPart(CharacterPartTypeInfo type)
		{
			return (!_enabled) ? null : replacementParts.Where((CharacterPartInfo part) => part.type == type).FirstOrDefault();
		}
	}
}
