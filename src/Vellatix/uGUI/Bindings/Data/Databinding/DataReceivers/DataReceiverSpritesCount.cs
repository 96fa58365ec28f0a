/*
 * Shows a bound count as that many clones of _spriteToSpawn under this transform, rebuilding the
 * children from scratch on every update.
 */
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.uGUI.Bindings
{
    public class DataReceiverSpritesCount : DataReceiver
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(int))]
        private PropertyDelegate _sourceProperty;

        [SerializeField]
        private GameObject _spriteToSpawn;

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }

        protected override void OnUpdateReceiver()
        {
            // Existing children are cleared first, so updates are not cumulative: going from 3 to
            // 2 leaves 2 clones, not 5, and a count of zero or less spawns nothing.
            TransformUtils.DestroyChildren(transform);

            int count = PropertyDelegateUtils.Get<int>(_sourceProperty);

            for (int i = 0; i < count; i++)
            {
                GameObject cloned = ObjectUtils.Clone(_spriteToSpawn);
                TransformUtils.ResetPRS(cloned.transform, transform);
            }
        }
    }
}
