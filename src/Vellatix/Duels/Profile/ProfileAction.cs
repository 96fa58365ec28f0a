/*
 * An owned battle action with level progress and a slot in hand. It is built either by decoding
 * server JSON or from a base action starting at level 1. An inHandIndex of -1 means not in hand,
 * and any index of 0 or more counts as in hand.
 */
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
	public class ProfileAction : ProfileActionBase
	{
		public DamageType damageType { get; private set; }
		public float multiplier { get; private set; }
		public CharacterStatInfo affectedStat { get; private set; }
		public int lvl { get; private set; }
		public int nextLvl { get; private set; }

		public bool isInHand
		{
			get { return inHandIndex >= 0; }
		}

		public int inHandIndex { get; set; }

		public ProfileAction() { }

		/// <summary>
		/// A new action starts at level 1, with next level 10, out of hand, and with the multiplier
		/// copied from its info.
		/// </summary>
		public ProfileAction(ProfileActionBase actionBase)
		{
			this.info = actionBase.info;
			this.amount = actionBase.amount;
			this.damageType = actionBase.info.damageType;
			this.affectedStat = actionBase.info.affectedStat;
			this.lvl = 1;
			this.nextLvl = 10;
			this.inHandIndex = -1;
			this.multiplier = multiplierByLevel;
		}

		public override void Decode(IDictionary<string, object> data)
		{
			base.Decode(data);
			// Damage type follows the info decoded by the base call, so that call must come first.
			this.damageType = this.info.damageType;
			this.affectedStat = data.GetDBItem<CharacterStatInfo>("statInfo");
			this.lvl = data.GetInt32("lvl");
			this.nextLvl = data.GetInt32("nextLvl");
			// A missing "index" decodes as -1, leaving the action out of hand.
			this.inHandIndex = data.GetInt32("index", -1);
			// Taken from data with default 0, not from info as in the other constructor.
			this.multiplier = data.GetSingle("multiplier", 0);
		}

		private float multiplierByLevel
		{
			get { return info.multiplier; }
		}
	}
}
