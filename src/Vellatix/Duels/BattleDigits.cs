/*
 * A singleton factory for battle numbers. Both static Show overloads ignore null damage, and the
 * second does nothing when no instance exists. Otherwise ShowNumber clones the BattleDigit
 * template, resets its transform relative to this object and initialises it.
 */
using UnityEngine;

namespace Vellatix.Duels {
    public class BattleDigits : Singleton<BattleDigits> {
        [SerializeField] BattleDigit _src;
        protected override BattleDigits GetThis () {
            return this;
        }

        public static void Show(BattleDamage damage, Vector3 position) {
                if (damage == null) return;
                // Uses the damage's own value as the shown number.
                Show(damage, damage.value, position);
        }

        public static void Show (BattleDamage damage, int value, Vector3 position) {
                if (damage == null) return;
            if (instance != null) {
                instance.ShowNumber(damage, value, position);
            }            
        }

        public void ShowNumber(BattleDamage damage, int value, Vector3 position) {
            if (damage == null) return;   

            var digit = ObjectUtils.Clone(_src);
            TransformUtils.ResetPRS(digit.transform, transform);
            digit.Init(damage, value, position);
        }

    }
}
