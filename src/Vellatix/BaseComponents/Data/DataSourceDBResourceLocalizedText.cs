/*
 * Supplies a localized text taken from the DBItem of the nearest DBResource above this object,
 * rather than localizing the key on its own.
 */
using UnityEngine;

namespace Vellatix
{
    /// <summary>
    /// Доступ к локалзованным текстам отображения ресурса
    /// </summary>
    public class DataSourceDBResourceLocalizedText : DataSourceLocalizedText
    {
        public override string localizedText
        {
            get
            {
                var resource = GetComponentInParent<DBResource>();

                // Returns null when no parent DBResource is found or its item is unset; otherwise
                // looks up the serialized key on that item.
                return resource != null && resource.item ? DBText.GetText(resource.item, key) : null;
            }
        }
    }
}
