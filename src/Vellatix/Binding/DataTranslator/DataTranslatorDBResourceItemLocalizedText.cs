using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;

namespace Vellatix
{
    /// <summary>
    /// Трансформации локалзованных текстов отображения ресурса
    /// </summary>
    public class DataTranslatorDBResourceItemLocalizedText : DataTranslator
    {
        // свойство, с которым работаем
        [SerializeField, PropertyDelegateSettings(typeof(IDataSource), typeof(DBItem))]
        private PropertyDelegate _itemProperty;

        // ключ для текста
        [SerializeField] private string _key;

        // загруженный ресурс
        private DBItem _item;

        protected override bool Init() { return _itemProperty.Initialize<DBItem>(); }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _itemProperty.GetTarget();
        }

        /// <summary>
        /// While the item stays null, every pass reports a change and notifies listeners, even if
        /// the property still returns null.
        /// </summary>
        protected override void PrepareData(ref bool changed)
        {
            // если ресурс не проинициализирован или значение изменилось - выполняем обновление состояния данных
            if (_item == null || _item != _itemProperty.Get<DBItem>())
            {
                _item = _itemProperty.Get<DBItem>();
                changed = true;
                // и выполняем обновление источников данных
                OnDataChanged();
            }
        }

        // доступ к локализованному тексту
        public string localizedText { get { return _item != null && !string.IsNullOrEmpty(_key) ? DBText.GetText(_item, _key) : null; } }
    }
}
