/*
 * Checks the content database loaded from Resources and the app-modules boot object. DB lookups
 * are checked by name and by type. Instantiating the AppModules prefab and running a few frames
 * must clone each enabled module once, in priority order, and raise OnAllModulesLoaded once. Both
 * tests start on a reset player loop.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vellatix;
using Xunit;

// the engine stand-in is one global world: tests must not run frames side by side
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Duels.Tests
{
    public class BootTests
    {
        [Fact]
        public void DBLoadsItemsFromResourcesAndFindsThemByNameAndType()
        {
            PlayerLoop.Reset();

            Assert.IsType<DBLoaderResources>(DBLoader.instance);
            var modules = DB.GetItems<AppModuleInfo>();
            // The typed listing equals filtering the full item list by type, order included.
            Assert.Equal(DB.GetItems().OfType<AppModuleInfo>(), modules);
            var registry = DB.GetItem<AppModuleInfo>("Registry");
            Assert.Contains(registry, modules);
            Assert.Equal(0, registry.priority);
            var store = DB.GetItem<DBStore>("Store");
            Assert.NotNull(store);
            // Store exists only as a DBStore, so a lookup by that name with another type returns
            // null.
            Assert.Null(DB.GetItem<AppModuleInfo>("Store"));
            Assert.Same(store, DB.defaultStore);
        }

        [Fact]
        public void AppModulesClonesEnabledModulesInPriorityOrder()
        {
            PlayerLoop.Reset();
            int loaded = 0;
            System.Action onLoaded = () => loaded++;
            AppModules.OnAllModulesLoaded += onLoaded;
            try
            {
                // Disabled before the prefab is instantiated, so this module must be left out of
                // the clones.
                DB.GetItem<AppModuleInfo>("ProfileUniqueIdentifier").enabled = false;
                var app = Object.Instantiate(Resources.Load<GameObject>("Boot/AppModules"));
                // The test expects loading to finish, and the event to fire exactly once, within
                // these five frames.
                for (int i = 0; i < 5; i++) PlayerLoop.RunFrame(1f / 60f);

                Assert.Equal(1, loaded);
                var clones = new List<AppModuleInfo>();
                foreach (Transform child in app.transform) clones.Add(DB.GetItem<AppModuleInfo>(child.name));
                var enabled = DB.GetItems<AppModuleInfo>().Where(m => m.enabled).ToArray();
                Assert.Equal(enabled.Select(m => m.name).OrderBy(n => n), clones.Select(m => m.name).OrderBy(n => n));
                // Children come in ascending priority, which puts Registry, at priority 0, first.
                Assert.Equal(clones.Select(m => m.priority).OrderBy(p => p), clones.Select(m => m.priority));
                Assert.Equal("Registry", clones[0].name);
                Assert.Null(app.GetComponentInChildren<Vellatix.Duels.ProfileUniqueIdentifier>());
            }
            finally
            {
                // Unsubscribed even on failure, so the handler cannot count loads in later tests.
                AppModules.OnAllModulesLoaded -= onLoaded;
                PlayerLoop.Reset();
            }
        }
    }
}
