/*
 * Colors the sibling Graphic with one of two colors chosen by a bool property, optionally
 * inverted. It can also spread that color down through child Graphics. The raw property value from
 * before the inversion is kept in a serialized field.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Vellatix.Binding;
using UnityEngine.UI;

namespace Vellatix.uGUI.Bindings
{
    [RequireComponent(typeof(Graphic))]
    [AddComponentMenu("Data binding receivers/uGUI bool Graphic color")]
    public class DataReceiverBoolGraphicColor : DataReceiver
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(bool))]
        private PropertyDelegate _sourceProperty;
        [SerializeField]
        private bool _invert;
        [SerializeField]
        private bool _affectChildGraphics;
        [SerializeField]
        private Graphic[] _ignoreChildsList;
        [SerializeField]
        private Color _yesColor = Color.white;
        [SerializeField]
        private Color _noColor = Color.black;

        private Graphic _graphic;

        [SerializeField]
        private bool _valueBoolean;
        protected override bool Init()
        {
            _graphic = GetComponent<Graphic>();
            return _graphic != null && _sourceProperty.Initialize<bool>();
        }

        protected override void OnUpdateReceiver()
        {
            bool value = PropertyDelegateUtils.Get<bool>(_sourceProperty);
            // Stored before the inversion, so it shows the source value rather than the color
            // choice.
            _valueBoolean = value;
            value = _invert ? !value : value;

            Color c = value ? _yesColor : _noColor;

            // Looked up again if the cached reference is missing at update time.
            if (_graphic == null)
            {
                _graphic = GetComponent<Graphic>();
            }

            if (_affectChildGraphics)
            {
                ColorChildren(_graphic, c);
            }
            else
            {
                _graphic.color = c;
            }
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }

        /// <summary>
        /// Colors the given Graphic, then recurses into each child that has a Graphic and is not on
        /// the ignore list. A child that lacks a Graphic or is on the ignore list is skipped
        /// together with everything below it.
        /// </summary>
        private void ColorChildren(Graphic graphic, Color color)
        {
            graphic.color = color;
            graphic.transform.GetChildren().SelectNotNull(c => c.GetComponent<Graphic>()).Where(c => !_ignoreChildsList.Contains(c)).ForEach(c => ColorChildren(c, color));
        }
    }
}
