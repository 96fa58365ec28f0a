/*
 * Battle tied to a dungeon that also reads a crate reward from each batch of changes. After the
 * base handling, crateReward is replaced by the decoded reward, or null when absent.
 */
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class DungeonBattle : BaseBattle
    {
        public Dungeon dungeon { get; private set; }
        public CrateReward crateReward { get; private set; }

        public DungeonBattle(IDictionary<string, object> data, Dungeon dungeon) : base(data)
        {
            this.dungeon = dungeon;
        }

        public override void ApplyChanges(IDictionary<string, object> json)
        {
            base.ApplyChanges(json);
            crateReward = JsonCodingUtils.GetDecoding<CrateReward>(json, "reward", null);
        }
    }
}
