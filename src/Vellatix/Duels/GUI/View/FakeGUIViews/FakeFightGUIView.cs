/*
 * Extends the fight view with an action info list that is always empty, whichever fight is active.
 */
namespace Vellatix.Duels
{
	public class FakeFightGUIView : FightGUIView
	{
		public BattleActionInfo[] allActionsInfo
		{
			get
			{
				var fight = Singleton<Fight>.instance as FightFake;
				return fight == null ? new BattleActionInfo[] { } : new BattleActionInfo[]{};
			}
		}
	}
}
