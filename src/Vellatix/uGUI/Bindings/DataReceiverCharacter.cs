/*
 * Shows a bound Character on a menu character view placed under this transform. The view is cloned
 * on the first update from the default character info, in its mirrored or plain form, and later
 * updates only swap its character.
 */
using UnityEngine;
using System.Collections.Generic;
using Vellatix.Binding;
using I2.Loc;
using UnityEngine.UI;
using Vellatix.Duels;
using UnityEngine.EventSystems;

namespace Vellatix.uGUI.Bindings
{
    [RequireComponent(typeof(Transform))]
    [AddComponentMenu("Data binding receivers/Character")]
    public class DataReceiverCharacter : DataReceiver
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(Character))]
        private PropertyDelegate _sourceProperty;
        private Transform _transform;
        private CharacterView _view;

        /// <summary>
        /// Read only when the view is created, so changing it afterwards does not swap the view.
        /// </summary>
        public bool mirrored;

        #region implemented abstract members of DataReceiver

        protected override bool Init()
        {
            _transform = GetComponent<Transform>();
            return _transform != null && _sourceProperty.Initialize<Character>();
        }

        protected override void OnUpdateReceiver()
        {
            Character character = PropertyDelegateUtils.Get<Character>(_sourceProperty);

            // On the first update, the new view is given whatever value arrives, null included.
            // After that, a null character leaves the current one on the view, and only a
            // non-null, different character replaces it.
            if (_view == null)
            {
                _view = mirrored ? GameDefaults.instance.defaultCharacterInfo.LoadMenuMirroredView().Clone() : GameDefaults.instance.defaultCharacterInfo.LoadMenuView().Clone();
                _view.transform.SetParent(_transform);
                _view.transform.ResetPRS();
                _view.character = character;
                _view.gameObject.SetLayer(gameObject.layer);
            }
            else if (character != null && _view.character != character)
                _view.character = character;
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }

        #endregion
    }

}
