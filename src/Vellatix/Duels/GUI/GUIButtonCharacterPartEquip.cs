/*
 * Data-bound equip button. Each receiver update reads the CharacterPart from the bound data
 * source. Equip acts only when a part is present and not yet equipped; if the profile accepts the
 * equip, it asks App to verify it, passing an empty callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Vellatix.Binding;
using System.Collections.Generic;

namespace Vellatix.Duels {
    public class GUIButtonCharacterPartEquip : DataReceiver {
        [SerializeField] [PropertyDelegateSettings(typeof(IDataSource), typeof(CharacterPart))] PropertyDelegate _itemProperty;
        CharacterPart _characterPart;

        protected override IEnumerable<object> GetDataSources() {
            yield return _itemProperty.GetTarget();
        }

        protected override void OnUpdateReceiver() {
            _characterPart = _itemProperty.Get<CharacterPart>();
        }

        public void Equip () {
            if(_characterPart == null) return;
            var part = _characterPart;
            if (!part.IsEquipped() && App.instance.profile.Equip(part)) {
                App.instance.VerifyEquip(part, (equipped) => {
                }); 
            }
        }
    }
}
