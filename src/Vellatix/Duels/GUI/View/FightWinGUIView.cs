/*
 * Exposes the finished battle and crate details to the win screen and ends the battle with or
 * without loot. EndBattleLoot completes the random battle with loot only when the crate's price is
 * covered by its currency value, and otherwise opens the shop popup.
 */
namespace Vellatix.Duels
{
    public class FightWinGUIView : GUIView
    {
        public BaseBattle battle
        {
            get { return Singleton<BattleController>.instance.battle; }
        }

        public LootBattle lootBattle
        {
            // Null when the current battle is not a LootBattle.
            get { return battle as LootBattle; }
        }

        public int cratePrice
        {
            get { return 0; }
        }

        public CrateInfo crateInfo
        {
            get { return null; }
        }

        public string crateName
        {
            get { return crateInfo.title_temp; }
        }

        public void EndBattleNoLoot()
        {
            Singleton<App>.instance.CompleteRandomBattle(false);
        }

        public void EndBattleLoot()
        {
            // A price equal to the currency value counts as affordable.
            if (crateInfo.price <= crateInfo.currency.value)
            {
                Singleton<App>.instance.CompleteRandomBattle(true);
            }
            else
            {
                Singleton<GUIGame>.instance.ShowShopPopup();
            }
        }
    }
}
