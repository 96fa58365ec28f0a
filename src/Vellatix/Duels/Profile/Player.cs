/*
 * Decodes another player's data from a JSON dictionary: the "_id" and "name" strings and a nested
 * Character. Decode is virtual and can be overridden.
 */
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
	public class Player : Json.IJsonDecoding
	{
		public string id { get; private set; }
		public string name { get; private set; }
		public Character character { get; private set; }
		
		public virtual void Decode(IDictionary<string, object> data)
		{
			id = data.GetString("_id");
			name = data.GetString("name");
			character = data.GetDecoding<Character>("character");
		}
	}
}
