/*
 * GUI view whose bound item is a queue of battle actions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Duels {
    public class BattleActionQueueGUIView : GUIItemView {
        Queue<BattleAction> _queue { get { return GetItem<Queue<BattleAction>>(); } }
    }
}
