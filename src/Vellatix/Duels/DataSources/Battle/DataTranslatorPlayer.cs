/*
 * Tracks the Player read from one bound source and exposes that player's character, or null when
 * there is no player.
 */
using UnityEngine;
using System.Collections;
using Vellatix.Binding;

namespace Vellatix.Duels
{
    public class DataTranslatorPlayer : DataTranslator
    {
        [SerializeField, PropertyDelegateSettings(typeof(IDataSource), typeof(Player))]
        PropertyDelegate _itemProperty;

        public Player player { get; private set; }

        public Character character { get { return player != null ? player.character : null; } }

        protected override System.Collections.Generic.IEnumerable<object> GetDataSources()
        {
            yield return _itemProperty.GetTarget();
        }

        protected override void PrepareData(ref bool changed)
        {
            Player next = PropertyDelegateUtils.Get<Player>(_itemProperty);
            // changed is raised for a new reference, and on every pass while the cached player is
            // null.
            if (next != player || player == null)
            {
                player = next;
                changed = true;
            }
        }
    }
}
