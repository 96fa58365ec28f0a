/*
 * Translator that registers the target of its BattleAction[] source as its only data source; its
 * PrepareData leaves changed untouched.
 */
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;

namespace Vellatix.Duels
{
    public class DataTranslatorActionsQueue : DataTranslator
    {
        [SerializeField, PropertyDelegateSettings(typeof(IDataSource), typeof(BattleAction[]))]
        private PropertyDelegate _queueSource;

        private BattleAction[] _playerActions;

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _queueSource.GetTarget();
        }

        protected override void PrepareData(ref bool changed)
        {
        }
    }
}
