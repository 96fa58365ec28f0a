/*
 * Component wrapping a first-in, first-out queue of battle actions. Create spawns a new GameObject
 * named Queue, adds this component and fills it in order through the private Init. Init is the
 * only place the queue is allocated.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

namespace Vellatix.Duels
{
  public class FightQueue: MonoBehaviour
  {
    private Queue<BattleAction> _queue;

    private void Init(BattleAction[] actions) 
    {
      _queue = new Queue<BattleAction>();
      actions.ForEach((action) => { Add(action); });
    }

    public void Add(BattleAction action)
    {
      _queue.Enqueue(action);
    }

    public BattleAction Dequeue() 
    {
      // Returns null when the queue was never allocated. An allocated but empty queue throws from
      // Queue.Dequeue, so check hasNext first.
      if (_queue == null)
        return null;
      return _queue.Dequeue();
    }

    public bool hasNext { get { return _queue.Count > 0; } }
    public BattleAction Next() { return _queue.Count > 0 ? _queue.Peek() : null; }
    public BattleAction[] GetAllActions() { return _queue.ToArray(); }

    /// <summary>
    /// Sorts by side, front to back. Player actions go to the profile character and other actions
    /// to Fight's opponentCharacter; any other character gets an empty list.
    /// </summary>
    public IEnumerable<BattleAction> GetActionsByCharacter(Character character) 
    {
      var actionsList = new List<BattleAction>();

      _queue.ToArray().ForEach((action) =>
        {
          if (action.isPlayer && character == App.instance.profile.character)
          {
            actionsList.Add(action);
          }
          else if (!action.isPlayer && character == Fight.instance.opponentCharacter)
          {
            actionsList.Add(action);
          }
      });

      return actionsList;
    }

    public void ForEach(Action<BattleAction> process)
    {
      _queue.ForEach((a) => { CommonUtils.SafeInvoke(process, a); });
    }

    public void Clear()
    {
      _queue.Clear();
    }

    public static FightQueue Create(BattleAction[] actions) 
    {
      var obj = new GameObject("Queue");
      var queue = obj.AddComponent<FightQueue>();
      queue.Init(actions);
      return queue;
    }
  }
}
