/*
 * Decodes a prefix from a JSON dictionary. It first runs the base container's decoding, then reads
 * a damage type and a float multiplier.
 */
using Vellatix.Json;
using System.Collections.Generic;

namespace Vellatix.Duels
{
	public class Prefix : JsonInfoContainer<PrefixInfo>
	{
		public DamageType damageType { get; private set; }
		public float multiplier { get; private set; }

		public override void Decode(IDictionary<string, object> data)
		{
			base.Decode(data);
			// Physical is passed as the fallback damage type, and 0 is the fallback multiplier on
			// the next line.
			this.damageType = data.GetEnum<DamageType>("damageType", DamageType.Physical);
			this.multiplier = (float)data.GetDouble("multiplier", 0);
		}
	}
}
