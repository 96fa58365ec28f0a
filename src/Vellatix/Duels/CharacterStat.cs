/*
 * Holds one stat of a character: a base value read from JSON plus the summed statValue of every
 * character part whose statInfo matches this stat.
 */
using System.Collections.Generic;
using System.Linq;
using Vellatix.Json;
using UnityEngine;

namespace Vellatix.Duels
{
	public class CharacterStat
	{
		public CharacterStatInfo info;

		private int _baseValue;

		private int _partsValue;

		private Character _character;

		public int value
		{
			get
			{
				return _baseValue + _partsValue;
			}
		}

		public CharacterStat(Character character, IDictionary<string, object> data)
		{
			_character = character;
			info = JsonValuesUtils.GetDBItem<CharacterStatInfo>(data, "info");
			_baseValue = JsonValuesUtils.GetInt32(data, "value");
			Update();
		}

		public void ApplyModifiers(CharacterStatModificator[] modifiers)
		{
		}

		/// <summary>
		/// Recomputes the parts bonus from scratch; call it after the character's parts change,
		/// since value only reads the stored sum.
		/// </summary>
		public void Update()
		{
			_partsValue = 0;
			foreach (CharacterPart item in _character.parts.Where((CharacterPart part) => part.statInfo == info))
			{
				_partsValue += item.statValue;
			}
		}
	}
}
