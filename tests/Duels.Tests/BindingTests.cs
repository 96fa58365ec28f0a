using UnityEngine;
using UnityEngine.UI;
using Vellatix;
using Vellatix.Binding;
using Vellatix.Dirt;
using Vellatix.Duels;
using Vellatix.uGUI.Bindings;
using Xunit;

namespace Duels.Tests
{
    public class BindingTests
    {
        static PropertyDelegate Property(Object target, string path)
        {
            var property = new PropertyDelegate();
            property.SetFieldValue("_target", target);
            property.SetFieldValue("_propertyName", path);
            return property;
        }

        [Fact]
        public void SourceTranslatorReceiverChainFollowsSource()
        {
            var go = new GameObject("binding");
            go.SetActive(false);
            var view = go.AddComponent<GUIViewItemArg>();
            var translator = go.AddComponent<DataTranlatorSimpleTextFormater>();
            var text = go.AddComponent<Text>();
            var receiver = go.AddComponent<DataReceiverText>();
            translator.SetFieldValue("_format", "Item: {0}");
            translator.SetFieldValue("_argsProperties", new[] { Property(view, "item") });
            receiver.SetFieldValue("_sourceProperty", Property(translator, "text"));
            go.SetActive(true);

            view.OnParams(new object[] { "Sword" });
            view.Show();
            Assert.Equal("Item: Sword", text.text);

            view.Hide();
            view.OnParams(new object[] { "Shield" });
            view.UpdateReceivers();
            Assert.Equal("Item: Sword", text.text);

            view.Show();
            Assert.Equal("Item: Shield", text.text);
        }

        [Fact]
        public void PropertyDelegateReadsAndWritesPath()
        {
            var go = new GameObject("property");
            var source = go.AddComponent<DataSourceBool>();

            var value = Property(source, "value");
            value.Set(true);
            Assert.True(source.value);
            Assert.True(value.Get<bool>());

            var position = Property(source, "transform.localPosition");
            position.Set(new Vector3(1, 2, 3));
            Assert.Equal(new Vector3(1, 2, 3), go.transform.localPosition);

            Assert.False(Property(source, "missing").TryGet(out bool missing));
        }
    }
}
