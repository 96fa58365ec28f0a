/*
 * Exposes the current profile's actions to data binding. They are split into the actions in hand
 * and, for the rest, one list per damage type, each with a matching emptiness flag. Every property
 * re-reads App.instance.profile.actions and builds a new list on each get. The results are
 * snapshots that reflect later changes only when read again.
 */
using System.Collections.Generic;
using System.Linq;
using Vellatix.Binding;

namespace Vellatix.Duels
{
	public class ActionsDataSource : DataSource
	{
		/// <summary>
		/// Read live through App.instance on every access; no copy is kept here.
		/// </summary>
		private List<ProfileAction> actions
		{
			get { return App.instance.profile.actions; }
		}

		public List<ProfileAction> inUseParts
		{
			get { return actions.Where(p => p.isInHand).ToList(); }
		}

		public List<ProfileAction> physicalParts
		{
			// Only actions not in hand are grouped by damage type, so an action in hand appears
			// only in inUseParts.
			get { return actions.Where(p => !p.isInHand && p.info.damageType == DamageType.Physical).ToList(); }
		}

		public bool physicalPartsEmpty
		{
			// Calls physicalParts, so each check rebuilds the filtered list; the other empty flags
			// work the same way.
			get { return physicalParts.Count == 0; }
		}

		public List<ProfileAction> fireParts
		{
			get { return actions.Where(p => !p.isInHand && p.info.damageType == DamageType.Fire).ToList(); }
		}

		public bool firePartsEmpty
		{
			get { return fireParts.Count == 0; }
		}

		public List<ProfileAction> lightingParts
		{
			get { return actions.Where(p => !p.isInHand && p.info.damageType == DamageType.Lighting).ToList(); }
		}

		public bool lightingPartsEmpty
		{
			get { return lightingParts.Count == 0; }
		}

		public List<ProfileAction> poisonParts
		{
			get { return actions.Where(p => !p.isInHand && p.info.damageType == DamageType.Poison).ToList(); }
		}

		public bool poisonPartsEmpty
		{
			get { return poisonParts.Count == 0; }
		}

		public List<ProfileAction> coldParts
		{
			get { return actions.Where(p => !p.isInHand && p.info.damageType == DamageType.Cold).ToList(); }
		}

		public bool coldPartsEmpty
		{
			get { return coldParts.Count == 0; }
		}

		public List<ProfileAction> holyParts
		{
			get { return actions.Where(p => !p.isInHand && p.info.damageType == DamageType.Holy).ToList(); }
		}

		public bool holyPartsEmpty
		{
			get { return holyParts.Count == 0; }
		}
	}
}
