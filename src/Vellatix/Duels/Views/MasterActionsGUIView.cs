/*
 * Exposes the bound mastery actions list and the mastery points it needs, taken from the first
 * wrapper's action; an empty list needs 0. A requirement of 0 marks the default action, so a first
 * action needing 3 points gives isDefaultAction false.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    public class MasterActionsGUIView : GUIItemView
    {
        public MasteryDetailGUIItemView.MasteryActionsList masteryActionsList
        { get { return GetItem<MasteryDetailGUIItemView.MasteryActionsList>(); } }
        public List<MasteryDetailGUIItemView.MasteryBattleActionGUIWrapper> wrappers
        { get { return masteryActionsList.wrappers; } }

        public int wrappersCount
        { get { return wrappers.Count; } }

        public bool hasWrappers
        { get { return wrappersCount > 0; } }

        public int masteryPointsRequired
        { get { return hasWrappers? wrappers.First().actionInfo.minMasteryPoints : 0; } }

        public bool isDefaultAction{ get{ return masteryPointsRequired == 0; }}
        public bool hasWrappersAndNotDefaultAction{ get{ return !isDefaultAction && hasWrappers; }}
    }
}
