/*
 * A floating combat number. Init stores the damage, the value to show and a world hit position,
 * resolves the damage type info and starts the GUI effect. Bound properties derive the text, its
 * colour and the outcome flags from the damage's final result. Update keeps the number half a unit
 * above the hit point in screen space and destroys the object once the effect's progress reaches
 * 1. Nothing moves before Init runs.
 */
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels {
    public class BattleDigit : Binding.DataSource {
        [SerializeField] float _delayBeforeFade;
        [SerializeField] float _timeToFade;
        [SerializeField] Color _healColor;
        [SerializeField] Color _damageColor;
        [SerializeField] Color _evadeColor;
        [SerializeField] Color _blockColor;
        [SerializeField] Color _resistedColor;
        [SerializeField] GUIEffect    _effect;

        int _battleDigitValue;
        float _alpha;
        bool _inited;
        float _startTime;
        float _startFadeTime;
        int _value;
        Vector3 _hitPosition;

        BattleDamage _damage;

        public bool isOffensive {
            get {
                // The action's type decides when the source is a BattleActionInfo, otherwise the
                // status mechanic's type; any other source counts as not offensive.
                return
                    _damage.source is BattleActionInfo 
                    ? (_damage.source as BattleActionInfo).type == BattleValueType.Offensive 
                    : _damage.source is StatusInfo &&
                      (_damage.source as StatusInfo).mechanic.type == BattleValueType.Offensive;
            }
        }

        public string battleDigitValue {
            // Non-offensive values get a leading plus, so a heal of 12 shows "+12" while 12 damage
            // shows "12".
            get { return string.Format(
                    "{0}{1}", isOffensive ? string.Empty : "+",  _value);
            }
        }

        public Color digitColor {
            get {
                // Special outcomes take precedence, checked in the order resist, block, dodge;
                // only plain results fall back to the damage or heal colour.
                if (isResisted) {
                    return _resistedColor;
                } // resist

                if (isBlocked) {
                    return _blockColor;
                } // block

                if (isDodged) {
                    return _evadeColor;
                } // dodge

                return isOffensive ? _damageColor : _healColor;
            }
        }

        public Color iconColor { get { return DamageTypeInfo.ByDamageType(_damage.type).color;} }


        public float textAlpha { get { return _alpha; } }

        public DamageTypeInfo damageTypeInfo { get; private set; }

        public bool isCritical { get {
                return _damage.finalResult == DamageResult.Critical; } }
        public bool isBlocked { get {
                return _damage.finalResult == DamageResult.Block; } }
        public bool isDodged { get {
                return _damage.finalResult == DamageResult.Dodge; } }
        public bool isResisted { get {
                // A resist is an offensive hit whose result is Success yet whose damage value is
                // 0.
                return isOffensive && _damage.value == 0 && _damage.finalResult == DamageResult.Success; } }

        public override bool sourceEnabled { get {
                return base.sourceEnabled && _damage != null; } }

        public void Init(BattleDamage damage, int value, Vector3 position) {
            _startTime = Time.time;
            _damage = damage;
            _value = value;
            _battleDigitValue = damage.value;
            this.damageTypeInfo =
                DB.GetItems<DamageTypeInfo>().Where(dti => dti.damageType == damage.type).FirstOrDefault() ??
                DB.GetItems<DamageTypeInfo>().RandomItem();
            _alpha = 1;
            _hitPosition = position;
            _inited = true;
            OnDataChanged();
            _effect.Play(true);
        }

        void Update() {
            if(!_inited) return;
            // Projected again every frame so the digit follows camera movement; the 0.5 lifts it
            // above the hit point.
            transform.position = Camera.main.WorldToScreenPoint(_hitPosition + new Vector3(0, 0.5f, 0));
            if(_effect.progress >= 1)
                Destroy(gameObject);
        }
    }
}
