/*
 * Moves this object to a bound Vector2 by setting its world position, not its anchored position.
 * This suits screen-space points such as a cursor position.
 */
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;

namespace Vellatix.Duels
{
    /// <summary>
    /// useful for setting mouse position, i used in a cursor component
    /// </summary>

    [RequireComponent(typeof(RectTransform))]
    [AddComponentMenu("Data binding receivers/uGUI vector2 position")]
    public class DataReceiverVector2Position : DataReceiver
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(Vector2))]
        private PropertyDelegate _sourceProperty;

        private RectTransform _rectTransform;

        protected override bool Init()
        {
            _rectTransform = GetComponent<RectTransform>();
            // Returns false when the RectTransform is missing or the delegate won't bind to a
            // Vector2.
            return _rectTransform != null && _sourceProperty.Initialize<Vector2>();
        }

        protected override void OnUpdateReceiver()
        {
            Vector2 vector = PropertyDelegateUtils.Get<Vector2>(_sourceProperty);
            // The Vector2 converts implicitly to a Vector3 with z set to 0, so any depth the
            // object had is lost.
            _rectTransform.position = vector;
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }
    }
}
