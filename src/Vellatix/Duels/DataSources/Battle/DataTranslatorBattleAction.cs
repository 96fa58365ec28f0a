/*
 * Exposes the battle action read from one bound source as display values: its info, title, sprite
 * icon, damage type and that type's color. Each PrepareData pass reads the source and caches it
 * only when it is a BattleAction. sourceEnabled stays false until one has been cached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Vellatix.Binding;

namespace Vellatix.Duels
{
    public class DataTranslatorBattleAction : DataTranslator
    {
        [SerializeField, PropertyDelegateSettings(typeof(IDataSource), typeof(object))]
        PropertyDelegate _itemSource;
        
        BattleAction _action;
        CharacterPart _part;
        
        public BattleActionInfo actionInfo { get { return _action != null ? _action.info : null; } }

        public BattleActionInfo actionText { get { return _action != null ? _action.info : null; } }

        public string actionName { get { return actionInfo.GetTitle(); } }

        public GUISpriteInfo icon { get { return actionInfo.Load<GUISpriteInfo>("Sprite"); } }

        public DamageTypeInfo damageType
        {
            get 
            {
                // Without action info, a random DamageTypeInfo from the DB is returned. Otherwise
                // the first entry whose damageType matches is returned, falling back to a random
                // entry if none matches.
                DamageTypeInfo result = null;

                if (actionInfo == null) 
                {
                    result = DB.GetItems<DamageTypeInfo>().RandomItem();
                }
                else
                {
                    result = DB.GetItems<DamageTypeInfo>().Where(dti => dti.damageType == actionInfo.damageType).FirstOrDefault() ?? DB.GetItems<DamageTypeInfo>().RandomItem();
                }
                return result;
            }
        }

        /// <summary>
        /// damageType is re-evaluated on every read, so when the random fallback is used, repeated
        /// reads can return different colors.
        /// </summary>
        public Color damageTypeColor { get { return damageType.color;} }

        public override bool sourceEnabled { get { return base.sourceEnabled && _action != null; } }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _itemSource.GetTarget();
        }

        protected override void PrepareData(ref bool changed)
        {
            object obj = PropertyDelegateUtils.Get<object>(_itemSource);
            // Values that are not a BattleAction, null included, keep the previously cached
            // action. A BattleAction sets changed on every pass, even when it is the same object.
            if (obj is BattleAction)
            {
                _action = obj as BattleAction;
                changed = true;
            }
        }
    }
}
