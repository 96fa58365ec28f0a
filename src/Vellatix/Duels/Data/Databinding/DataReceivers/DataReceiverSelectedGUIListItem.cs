using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;

namespace Vellatix.Duels
{
	/// <summary>
	/// useful when making checkeable gui lists, such what eventually i did for target selectors on store
	/// </summary>

	[RequireComponent(typeof(GUIList))]
    public class DataReceiverSelectedGUIListItem : DataReceiver
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(object))]
        private PropertyDelegate _sourceProperty;

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }

        protected override void OnUpdateReceiver()
        {
            GUIList guiList;

            guiList = GetComponent<GUIList>();

            // The value is passed as a plain object. Matching it against the list's items is left
            // to GUIList.
            guiList.selectedItem = PropertyDelegateUtils.Get<object>(_sourceProperty);
        }
    }
}
