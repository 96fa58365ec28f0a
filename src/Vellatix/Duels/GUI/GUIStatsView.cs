/*
 * Translates a Character read from a configured source property into bindable stats, exposing the
 * attack and health stats picked by matching each stat's info against serialized stat infos.
 * PrepareData resolves the source on each pass, moves the OnChanged subscription from the old
 * character to the new one and flags a change. Later edits to the character therefore reach
 * bindings through OnDataChanged.
 */
using Vellatix.Binding;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
    public class GUIStatsView : DataTranslator
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(Character))]
        private PropertyDelegate _sourceProperty;
        [SerializeField]
        private CharacterStatInfo _attackStatInfo;
        [SerializeField]
        private CharacterStatInfo _healthStatInfo;

        public Character character { get; private set; }
        public List<CharacterStat> characterStats { get { return character.stats; } }

        public CharacterStat attackStat
        {
            // Yields null when no stat carries the matching info; character must be set, since
            // characterStats reads character.stats.
            get { return characterStats.Where(s => s.info == _attackStatInfo).FirstOrDefault(); }
        }

        public CharacterStat healthStat
        {
            get { return characterStats.Where(s => s.info == _healthStatInfo).FirstOrDefault(); }
        }

        protected override void PrepareData(ref bool changed)
        {
            var newCharacter = _sourceProperty.Get<Character>();
            // The null check re-enters this branch on every pass while no character is available,
            // so changed keeps being set until one is found.
            if (newCharacter != character || character == null)
            {
                // Unsubscribe before replacing so the previous character no longer triggers
                // refreshes of this view.
                if (character != null)
                    character.OnChanged -= Character_OnChanged;
                character = newCharacter;
                if (character != null)
                    character.OnChanged += Character_OnChanged;
                changed = true;
                OnDataChanged();
            }
        }

        private void Character_OnChanged()
        {
            OnDataChanged();
        }

        protected override IEnumerable<object> GetDataSources()
        {
            // The source property's target is the single upstream data source this translator
            // depends on.
            yield return _sourceProperty.GetTarget();
        }

        public void CallRefresh(object obj)
        {
            Debug.LogError("CallRefresh", this);
            OnDataChanged();
        }
    }
}
