using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;

namespace Vellatix.Duels
{

    /// <summary>
    /// just an idea when trying to implemente the minigame effect changes, read probability notepad description
    /// for futre reference
    /// </summary>
    public class DataReceiverStatuses : DataReceiver
    {
        /// <summary>
        /// Only sources exposing an IEnumerable&lt;BattleStatus&gt; can be bound here; Init reports
        /// whether the delegate initialized for that type.
        /// </summary>
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(IEnumerable<BattleStatus>))]
        private PropertyDelegate _sourceProperty;

        protected override bool Init()
        {
            return _sourceProperty.Initialize<IEnumerable<BattleStatus>>();
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }

        protected override void OnUpdateReceiver()
        {
        }
    }
}
