/*
 * Caches the CharacterAction read from one bound source and exposes its damage type and the
 * matching DamageTypeInfo record.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using Vellatix.Binding;

namespace Vellatix.Duels
{
    public class DataTranslatorCharacterAction : DataTranslator
    {
        private CharacterAction _action;

        [SerializeField, PropertyDelegateSettings(typeof(IDataSource), typeof(CharacterAction))]
        PropertyDelegate _sourceProperty;

        public DamageType damageType { get { return _action.damageType; } }

        public override bool sourceEnabled { get { return base.sourceEnabled && _action != null; } }

        public DamageTypeInfo damageTypeInfo
        {
            // Returns the first DB entry with the same damage type, or null when none matches.
            get { return DB.GetItems<DamageTypeInfo>().Where(d => d.damageType == _action.damageType).FirstOrDefault(); }
        }

        protected override System.Collections.Generic.IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }

        protected override void PrepareData(ref bool changed)
        {
            CharacterAction next = PropertyDelegateUtils.Get<CharacterAction>(_sourceProperty);
            // Null reads are ignored, so the last non-null action stays cached. sourceEnabled
            // remains false until the first action arrives.
            if (next != null && next != _action)
            {
                _action = next;
                changed = true;
            }
        }
    }
}
