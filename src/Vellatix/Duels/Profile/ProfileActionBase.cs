/*
 * Container backed by a BattleActionInfo plus an owned amount, which decodes as 0 when "amount" is
 * absent.
 */
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
	public class ProfileActionBase : JsonInfoContainer<BattleActionInfo>
	{
		public int amount { get; set; }

		public override void Decode(IDictionary<string, object> data)
		{
			base.Decode(data);
			this.amount = data.GetInt32("amount", 0);
		}
	}
}
