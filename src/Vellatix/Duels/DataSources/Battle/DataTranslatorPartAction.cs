/*
 * Caches the CharacterPart read from one bound source and exposes the action that part carries.
 */
using UnityEngine;
using System.Collections;
using Vellatix.Binding;

namespace Vellatix.Duels
{
    public class DataTranslatorPartAction : DataTranslator
    {
        [SerializeField, PropertyDelegateSettings(typeof(IDataSource), typeof(CharacterPart))]
        PropertyDelegate _sourceProperty;
        
        CharacterPart _part;
        
        public CharacterAction action { get { return _part.action; } }

        protected override System.Collections.Generic.IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }

        protected override void PrepareData(ref bool changed)
        {
            CharacterPart next = PropertyDelegateUtils.Get<CharacterPart>(_sourceProperty);
            // Null reads are ignored, so the previous part is kept. changed is raised only when a
            // different non-null part arrives.
            if (next != null && next != _part)
            {
                _part = next;
                changed = true;
            }
        }
    }
}
