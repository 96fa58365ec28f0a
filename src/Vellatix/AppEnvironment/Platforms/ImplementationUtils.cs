/*
 * Maps a DB item to the ImplementationInfo entries whose target is that item, ordered by priority.
 * It also narrows them to those whose platforms are supported here. Both lookups are cached per
 * item in static dictionaries, filled on first request and not refreshed here. The public helpers
 * choose the first supported entry, test for presence, or fall back to the item itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Vellatix
{
    public static class ImplementationUtils
    {
        /// <summary>
        /// Keyed by target item; holds every implementation found for it, whatever the platform.
        /// </summary>
        static readonly Dictionary<DBItem, ImplementationInfo[]> _implementations = new Dictionary<DBItem, ImplementationInfo[]>();
        /// <summary>
        /// Keyed by target item; holds only implementations passing the platform check, built from
        /// the _implementations result.
        /// </summary>
        static readonly Dictionary<DBItem, ImplementationInfo[]> _supported = new Dictionary<DBItem, ImplementationInfo[]>();

        static ImplementationInfo[] GetImplementationsArray(DBItem item)
        {
            ImplementationInfo[] impl;
            if (!_implementations.TryGetValue(item, out impl))
            {
                // Scans all ImplementationInfo items in the DB once per target; the order comes
                // from ToArraySorted on priority.
                impl = DB.GetItems<ImplementationInfo>().
                    Where(i => i.target == item).
                    ToArraySorted(i => i.priority);
                _implementations.Add(item, impl);
            }
            return impl;
        }

        /// <summary>
        /// Yields from the cached array one by one, so callers can enumerate but get no array
        /// reference they could change.
        /// </summary>
        public static IEnumerable<ImplementationInfo> GetImplementations(this DBItem item)
        {
            var impls = GetImplementationsArray(item);
            foreach (var impl in impls)
            {
                yield return impl;
            }
        }

        public static bool HasImplementations(this DBItem item)
        {
            return GetImplementationsArray(item).Length > 0;
        }

        static ImplementationInfo[] GetSupportedImplementationsArray(DBItem item)
        {
            ImplementationInfo[] impl;
            if (!_supported.TryGetValue(item, out impl))
            {
                // The platform filter keeps the priority order, so index 0 below is the first
                // supported entry in that order.
                impl = GetImplementationsArray(item).Where(IAppPlatformableUtils.Supported).ToArray();
                _supported.Add(item, impl);
            }
            return impl;
        }

        public static IEnumerable<ImplementationInfo> GetSupportedImplementations(this DBItem item)
        {
            var impls = GetSupportedImplementationsArray(item);
            foreach (var impl in impls)
            {
                yield return impl;
            }
        }

        public static ImplementationInfo GetSupportedImplementation(this DBItem item)
        {
            var impls = GetSupportedImplementationsArray(item);
            // Returns null when nothing is supported, including items with no implementations at
            // all.
            return impls.Length > 0 ? impls[0] : null;
        }

        public static bool HasSupportedImplementation(this DBItem item)
        {
            return GetSupportedImplementationsArray(item).Length > 0;
        }

        public static bool Implemented(this DBItem item)
        {
            // For example, an item with two implementations, neither supported, gives false; an
            // item with none gives true.
            return !item.HasImplementations() || item.HasSupportedImplementation();
        }

        public static DBItem GetSupportedImplementationOrSelf(this DBItem item)
        {
            var impls = GetSupportedImplementationsArray(item);
            // Lets callers use the result directly, falling back to the item when no supported
            // implementation exists.
            return impls.Length > 0 ? impls[0] : item;
        }
    }
}
