/*
 * Exposes a GUIFormInfo assigned in the inspector through a read-only frameInfo property for data
 * binding.
 */
using UnityEngine;

namespace Vellatix.Binding
{
    public class GUIFormInfoDataSource : DataSource
    {
        [SerializeField]
        private GUIFormInfo _frameInfo;

        public GUIFormInfo frameInfo
        {
            get
            {
                return _frameInfo;
            }
        }
    }
}
