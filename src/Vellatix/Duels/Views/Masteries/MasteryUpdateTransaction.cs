/*
 * Tracks net point changes per mastery name against a local copy of the "MasteryCurrency" value
 * read at construction. Increment spends a point only while that copy is positive. Decrement
 * always refunds one, so a net value can go negative. HaveChanges checks for any nonzero net
 * value, so +1 then -1 on the same mastery counts as no change.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Duels
{
    public class MasteryUpdateTransaction
    {
        private Dictionary<string, int> _transactions;

        public MasteryUpdateTransaction()
        {
            currencyValue = DB.GetItem<CurrencyInfo>("MasteryCurrency").value;
            _transactions = new Dictionary<string, int>();
        }

        public int currencyValue { get; private set; }

        public bool HaveChanges
        {
            get
            {
                foreach(var pair in _transactions)
                    if (pair.Value != 0)
                        return true;

                return false;
            }
        }

        public void Increment(MasteryInfo info)
        {
            if (currencyValue > 0)
            {
                // Entries are keyed by asset name, so two infos with the same name share one
                // counter.
                if (!_transactions.ContainsKey(info.name))
                    _transactions.Add(info.name, 1);
                else
                    _transactions[info.name]++;

                currencyValue--;
            }
        }

        public void Decrement(MasteryInfo info)
        {
            if (!_transactions.ContainsKey(info.name))
                _transactions.Add(info.name, -1);
            else
                _transactions[info.name]--;

            currencyValue++;
        }
    }
}
