/*
 * List entry for one battle action on the mastery screen, exposing icon, title, multiplier, damage
 * type and status data for binding. The action comes from the bound MasteryBattleActionGUIWrapper
 * when there is one, otherwise from the serialized _info. Reading isUnlocked also fires the
 * _onUnlocked delegates once, when the mastery's points equal the action's minimum. ShowDetails
 * opens details only for unlocked actions.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    public class MasteryBattleActionGUIListItem : GUIItemView
    {
        [SerializeField]
        private BattleActionInfo _info;
        [SerializeField, MessageDelegateSettings()]
        private MessageDelegate[] _onUnlocked;

        private bool _wasUnlocked;

        public MasteryDetailGUIItemView.MasteryBattleActionGUIWrapper wrapper { get { return this.GetItem<MasteryDetailGUIItemView.MasteryBattleActionGUIWrapper>(); } }
        /// <summary>
        /// Each read copies the wrapper's action into _info, so an unbound item keeps the last
        /// bound action or the inspector value.
        /// </summary>
        public BattleActionInfo actionInfo
        {
            get
            {
                if (wrapper != null)
                    _info = wrapper.actionInfo;
                return _info;
            }
        }

        public GUISpriteInfo actionIcon { get { return actionInfo.Load<GUISpriteInfo>("Sprite"); } }
        public string actionTitle { get { return actionInfo.GetTitle(); } }

        public float value { get { return actionInfo.multiplier; } }
        /// <summary>
        /// A multiplier of 1.25 gives 125.
        /// </summary>
        public float valuePercent { get { return value * 100; } }

        public DamageType damageType { get { return actionInfo.damageType; } }

        private DamageTypeInfo _damageTypeInfo;

        public DamageTypeInfo damageTypeInfo
        {
            get
            {
                // The cache is refetched when the damage type differs, so a reused list item picks
                // up new info.
                if (_damageTypeInfo == null || _damageTypeInfo.damageType != damageType)
                    _damageTypeInfo = DamageTypeInfo.ByDamageType(damageType);
                return _damageTypeInfo;
            }
        }

        public string damageTypeName
        {
            get { return damageTypeInfo.GetTitle(); }
        }

        public Color damageTypeColor
        {
            // Falls back to white when ByDamageType gives null.
            get { return damageTypeInfo != null ? damageTypeInfo.color : Color.white; }
        }

        public GUISpriteInfo damageIcon { get { return damageTypeInfo.Load<GUISpriteInfo>("Sprite"); } }

        public bool isUnlocked
        {
            get
            {
                // The delegates fire only on exact equality, and only when this getter is read at
                // that moment. _wasUnlocked is never reset, so they fire at most once per item
                // instance. The returned value comes from the wrapper (points >= minimum) and does
                // not depend on this flag. A wrapper must be bound.
                if (wrapper.mastery.points == actionInfo.minMasteryPoints && !_wasUnlocked)
                {
                    _wasUnlocked = true;
                    _onUnlocked.TryInvoke();
                }
                return wrapper.isUnlocked;
            }
        }

        public StatusInfo status { get { return actionInfo.statusInfo; } }
        public float statusValuePercent { get { return actionInfo.statusInfo.multiplier * 100; } }
        public float statusDuration { get { return actionInfo.statusInfo.duration; } }
        public float statusLevel { get { return 1; } }

        /// <summary>
        /// The duration goes in as {0} and the percentage as {1}. Duration 3 and multiplier 0.2
        /// give 3 and 20.
        /// </summary>
        public string statusDescription { get { return string.Format(status.mechanic.GetDescription(), statusDuration, statusValuePercent); } }
        /// <summary>
        /// The other status accessors dereference statusInfo directly, so bindings should check
        /// this first.
        /// </summary>
        public bool hasStatus { get { return status != null; } }

        public void ShowDetails()
        {
            if (!isUnlocked)
                return;

            Singleton<GUIGame>.instance.ShowActionDetails(wrapper);
        }
    }
}
