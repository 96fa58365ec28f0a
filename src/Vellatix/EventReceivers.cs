/*
 * Keeps an ordered list of receivers and calls each one on Invoke. The call is made on a snapshot
 * copy, so adding or removing receivers during a pass affects only later passes. A nested Invoke
 * during a pass is turned into a repeat after the pass, bounded by maxDepth.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Vellatix
{
    public abstract class EventReceivers<T>
    {
        readonly LinkedList<T> _receivers = new LinkedList<T>();

        readonly List<T> _invoke = new List<T>();

        bool _invoking;
        bool _repeat;

        int _depth;
        public int maxDepth = 100;

        /// <summary>
        /// Scans from the end for the last node with priority at or below the new one. For
        /// priorities [0,2,2], adding 2 goes after the second 2 and adding 1 goes after 0, keeping
        /// ascending order with equal priorities in arrival order.
        /// </summary>
        public void AddReceiver(T receiver)
        {
            var node = _receivers.Last;
            var priority = GetPriority(receiver);
            while (node != null)
            {
                if (GetPriority(node.Value) <= priority)
                {
                    _receivers.AddAfter(node, receiver);
                    return;
                }
                node = node.Previous;
            }
            _receivers.AddFirst(receiver);
        }

        public void RemoveReceiver(T receiver)
        {
            _receivers.Remove(receiver);
        }

        protected virtual int GetPriority(T receiver)
        {
            return 0;
        }

        protected abstract void InvokeReceiver(T receiver);

        public void Invoke()
        {
            if (_receivers.Count == 0) {return;}

            // Reentrant call: flag a repeat instead of recursing into the running loop.
            if (_invoking)
            {
                _repeat = true;
                return;
            }

            _invoking = true;
            try
            {
                PrepareCache();
                InvokeCache();
            }
            finally
            {
                // Cleared in finally so an exception in a receiver does not block later Invokes.
                _invoking = false;
            }

            if (_repeat)
            {
                _depth++;
                // Counts chained repeats; past maxDepth the repeat is dropped and logged instead
                // of recursing further.
                if (_depth > maxDepth)
                {
                    Debug.LogError("Invoking stack overflow: " + maxDepth);
                    _repeat = false;
                }
            }
            if (_repeat)
            {
                _repeat = false;
                Invoke();
            }
            else
            {
                // A pass with no pending repeat ends the chain and resets the counter.
                _depth = 0;
            }
        }

        void PrepareCache()
        {
            _invoke.SetItems(_receivers);
        }

        void InvokeCache()
        {
            for (int i = 0; i < _invoke.Count; i++)
            {
                InvokeReceiver(_invoke[i]);
            }
        }
    }
}
