/*
 * Exposes inspector-edited stat and currency settings through a singleton fetched with
 * GetInstance. The nested classes group the info records for each stat and each currency.
 */
using System;
using UnityEngine;

namespace Vellatix.Duels
{
    public class Consts : DBSingleton<Consts>
    {
        [SerializeField]
        StatsConsts stats;
        [SerializeField]
        CurrencyConsts currencies;

        public StatsConsts Stats { get { return stats; } }
        public CurrencyConsts Currencies { get { return currencies; } }

        /// <summary>
        /// The instance is looked up on every access rather than cached in this class.
        /// </summary>
        public static Consts instance { get { return GetInstance<Consts>(); } }

        [Serializable]
        public class StatsConsts
        {
            public CharacterStatInfo Health;
            public CharacterStatInfo Deffence;
            public CharacterStatInfo Attack;
        }

        [Serializable]
        public class CurrencyConsts
        {
            public ClientCurrencyInfo MasteryPoints;
        }
    }
}
