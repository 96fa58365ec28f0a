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
            Assert.Equal(new[] { "ProfileUniqueIdentifier", "Registry" }, modules.Select(m => m.name).ToArray());
            Assert.Same(modules[1], DB.GetItem<AppModuleInfo>("Registry"));
            Assert.NotNull(DB.GetItem<DBStore>("Store"));
            Assert.Null(DB.GetItem<AppModuleInfo>("Store"));
            Assert.Same(DB.GetItem<DBStore>("Store"), DB.defaultStore);
        }

        [Fact]
        public void AppModulesClonesEnabledModulesInPriorityOrder()
        {
            PlayerLoop.Reset();
            var loaded = new List<string>();
            System.Action onLoaded = () => loaded.Add("loaded");
            AppModules.OnAllModulesLoaded += onLoaded;
            try
            {
                var app = Object.Instantiate(Resources.Load<GameObject>("Boot/AppModules"));
                for (int i = 0; i < 5; i++) PlayerLoop.RunFrame(1f / 60f);

                Assert.Equal(new[] { "loaded" }, loaded);
                var children = new List<string>();
                foreach (Transform child in app.transform) children.Add(child.name);
                Assert.Equal(new[] { "Registry", "ProfileUniqueIdentifier" }, children);
                Assert.NotNull(AppModules.GetInstance<Vellatix.Duels.ProfileUniqueIdentifier>());

                PlayerLoop.Reset();
                DB.GetItem<AppModuleInfo>("ProfileUniqueIdentifier").enabled = false;
                app = Object.Instantiate(Resources.Load<GameObject>("Boot/AppModules"));
                PlayerLoop.RunFrame(1f / 60f);
                Assert.Equal(1, app.transform.childCount);
                Assert.Equal("Registry", app.transform.GetChild(0).name);
            }
            finally
            {
                AppModules.OnAllModulesLoaded -= onLoaded;
                PlayerLoop.Reset();
            }
        }
    }
}
