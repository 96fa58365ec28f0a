/*
 * Shows a bound Character on a head view that is cloned from the default character info on the
 * first update and then reused. Each update reassigns the character and moves every transform
 * returned by GetChildren onto the UI layer.
 */
using UnityEngine;
using System.Collections.Generic;
using Vellatix.Binding;

namespace Vellatix.Duels
{
    public class DataReceiverCharacterHead : DataReceiver
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(Character))]
        private PropertyDelegate _itemsProperty;

        private CharacterView _characterView;

        #region implemented abstract members of DataReceiver

        protected override bool Init()
        {
            return _itemsProperty.Initialize<Character>();
        }

        protected override void OnUpdateReceiver()
        {
            // The view is created once; the clone is positioned through ResetPRS against this
            // transform, and later updates only swap the character.
            if (_characterView == null)
            {
                _characterView = GameDefaults.instance.defaultCharacterInfo.LoadHeadView().Clone();
                _characterView.transform.ResetPRS(transform);
            }

            _characterView.character = PropertyDelegateUtils.Get<Character>(_itemsProperty);

           transform.GetChildren().ForEach(t => t.gameObject.layer = GameLayers.UI);
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _itemsProperty.GetTarget();
        }
        #endregion
    }
}
