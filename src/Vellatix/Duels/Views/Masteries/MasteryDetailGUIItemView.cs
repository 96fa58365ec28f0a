/*
 * Detailed view of one mastery. It groups the DB's battle actions of the mastery's damage type by
 * the mastery points needed to unlock them, and wraps each action with the mastery so its unlocked
 * state can be computed. masteryActionsLists gives one row per point value from 0 to maxPoints
 * holding all matching actions. The Left and Right variants split each row into alternating
 * actions for two columns. The fixed 0/5/10/15/20 properties return single rows.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Vellatix.Duels
{
    public class MasteryDetailGUIItemView : MasteryGUIItemView
    {
        public Color masteryColor { get { return info.color; } }

        public List<MasteryBattleActionGUIWrapper> actionsByMastery0Points { get { return GetActionsByMasteryPoints(0); } }
        public List<MasteryBattleActionGUIWrapper> actionsByMastery5Points { get { return GetActionsByMasteryPoints(5); } }
        public List<MasteryBattleActionGUIWrapper> actionsByMastery10Points { get { return GetActionsByMasteryPoints(10); } }
        public List<MasteryBattleActionGUIWrapper> actionsByMastery15Points { get { return GetActionsByMasteryPoints(15); } }
        public List<MasteryBattleActionGUIWrapper> actionsByMastery20Points { get { return GetActionsByMasteryPoints(20); } }

        /// <summary>
        /// Each read queries the DB again and builds new wrapper objects.
        /// </summary>
        public List<MasteryActionsList> masteryActionsLists
        {
            get { return GetMasteryActionsLists(true); }
        }

        private List<MasteryActionsList> GetMasteryActionsLists(bool all, bool left = false)
        {
            var list = new List<MasteryActionsList>();
            bool lastWasEvenList = false;

            // The bound is inclusive: maxPoints 20 yields 21 rows, and rows with no actions are
            // still added.
            for (int i = 0; i < maxPoints + 1; i++)
            {
                var total = GetActionsByMasteryPoints(i).SelectNotNull().ToList();

                // Positions 0, 2, … go to the left column and positions 1, 3, … go to the right.
                var even = total.Where((wrapper, index) => index % 2 == 0).ToList();
                var odd = total.Where((wrapper, index) => index % 2 == 1).ToList();

                // odd being empty while even is not means the row has exactly one action.
                // Successive single-action rows alternate sides: with singles at 5, 10 and 15, row
                // 5 goes left, row 10 right and row 15 left. Rows with two or more actions leave
                // the toggle unchanged.
                if (even.Count > 0 && odd.Count == 0 && lastWasEvenList == true)
                {
                    odd = even;
                    even = new List<MasteryBattleActionGUIWrapper>();
                    lastWasEvenList = false;
                }
                else if (even.Count > 0 && odd.Count == 0 && !lastWasEvenList)
                    lastWasEvenList = true;

                // all selects every action. Otherwise left selects the even positions and right
                // the odd ones.
                list.Add(new MasteryActionsList() { mastery = mastery, wrappers = !all ? !left ? odd : even : total });
            }

            return list;
        }

        public List<MasteryActionsList> masteryActionsListsLeft
        {
            get { return GetMasteryActionsLists(false, true); }
        }

        public List<MasteryActionsList> masteryActionsListsRight
        {
            get { return GetMasteryActionsLists(false, false); }
        }

        private List<MasteryBattleActionGUIWrapper> GetActionsByMasteryPoints(int masteryPoints)
        {
            // Only the 0-point tier filters out actions flagged isNotInUse.
            if (masteryPoints == 0)
                return DB.GetItems<BattleActionInfo>()
                        .Where(a => a.isNotInUse == false && a.minMasteryPoints == 0 && a.damageType == mastery.damageTypeInfo.damageType)
                        .Select(a => new MasteryBattleActionGUIWrapper() { actionInfo = a, mastery = mastery })
                        .ToList();

            return DB.GetItems<BattleActionInfo>()
                        .Where(a => a.minMasteryPoints == masteryPoints && a.damageType == mastery.damageTypeInfo.damageType)
                        .Select(a => new MasteryBattleActionGUIWrapper() { actionInfo = a, mastery = mastery })
                        .ToList();
        }

        public class MasteryBattleActionGUIWrapper
        {
            public BattleActionInfo actionInfo;
            public Mastery mastery;

            /// <summary>
            /// Points 7 unlock the actions needing 0 and 5, but not those needing 10.
            /// </summary>
            public bool isUnlocked { get { return mastery.points >= actionInfo.minMasteryPoints; } }
        }

        public class MasteryActionsList
        {
            public Mastery mastery;
            public List<MasteryBattleActionGUIWrapper> wrappers;
        }

        private int[] _masteryLevels = new int[] { 0, 5, 10, 15, 20 };
    }
}
