/*
 * Tests the data-binding layer: sources hand values to receivers bound through PropertyDelegate,
 * whose private target and property-name fields are set by reflection. It covers a loaded
 * list-item prefab, a bare source with text and rank receivers, the receiver list after a receiver
 * throws, and a property path through a struct. Each test that touches scene objects resets the
 * player loop at its start and end.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Vellatix;
using Vellatix.Binding;
using Vellatix.Duels;
using Vellatix.Json;
using Xunit;
using Object = UnityEngine.Object;

namespace Duels.Tests
{
    public class BindingTests
    {
        /// <summary>
        /// Decodes a battle status from JSON that holds only its info name.
        /// </summary>
        static BattleStatus Status(string info) { return Hash.FromString("{\"info\":\"" + info + "\"}").CreateDecoding<BattleStatus>(); }

        // a list item prefab as the game loads it: view -> formatter -> text receiver, updated only while the view is shown
        [Fact]
        public void PrefabBindingFollowsItsViewWhileShown()
        {
            PlayerLoop.Reset();
            var view = Object.Instantiate(Resources.Load<GameObject>("DB/GUI/ListItems/BattleStatus@Prefab")).GetComponent<CharacterStatusGUIView>();
            var text = view.transform.Find("Name").GetComponent<Text>();

            // Params are applied before Show, so the shown text comes from the first status.
            view.OnParams(new object[] { Status("Burning") });
            view.Show();
            Assert.Equal("Burning", text.text);

            view.Hide();
            view.OnParams(new object[] { Status("Poisoned") });
            // While the view is hidden, an explicit update leaves the text unchanged; the new
            // value appears only on the next Show.
            view.UpdateReceivers();
            Assert.Equal("Burning", text.text);

            view.Show();
            Assert.Equal("Poisoned", text.text);
            PlayerLoop.Reset();
        }

        // a bare data source, as a view is to its receivers
        internal class Source : MonoBehaviour, IDataSource
        {
            public object text;
            public Rank rank;
            public Character character;
            readonly DataEventReceivers _receivers = new DataEventReceivers();
            /// <summary>
            /// Receivers bound to this source register in this list.
            /// </summary>
            public DataEventReceivers receivers { get { return _receivers; } }
            /// <summary>
            /// Always enabled, so the source never holds updates back.
            /// </summary>
            public bool sourceEnabled { get { return true; } }
        }

        // a receiver bound to one of the source's members, as a prefab binds it
        internal static T Bind<T>(Source source, string field, string member) where T : DataReceiver
        {
            var go = new GameObject(member);
            // Inactive while the property is wired, so the receiver's activation finds its source
            // already set.
            go.SetActive(false);
            var receiver = go.AddComponent<T>();
            var property = new PropertyDelegate();
            typeof(PropertyDelegate).GetField("_target", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(property, source);
            typeof(PropertyDelegate).GetField("_propertyName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(property, member);
            // Each receiver type keeps its property in a differently named private field, which
            // the caller passes in.
            typeof(T).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(receiver, property);
            go.SetActive(true);
            return receiver;
        }

        [Fact]
        public void ReceiversTakeABoundValueThatTurnsNull()
        {
            PlayerLoop.Reset();
            var source = new GameObject("Source").AddComponent<Source>();
            var text = Bind<Vellatix.uGUI.Bindings.DataReceiverText>(source, "_sourceProperty", "text").GetComponent<Text>();
            Bind<DataReceiverRankHead>(source, "_itemsProperty", "rank");

            source.text = "Hero";
            source.rank = new Rank { name = "Hero" };
            source.UpdateReceivers();
            Assert.Equal("Hero", text.text);

            // Both bound values turn null: the text receiver must show an empty string, and the
            // rank receiver must take null without throwing.
            source.text = null;
            source.rank = null;
            source.UpdateReceivers();
            Assert.Equal("", text.text);
            PlayerLoop.Reset();
        }

        class Calls : EventReceivers<Action>
        {
            /// <summary>
            /// Calls each receiver directly, so an exception from a receiver reaches the caller of
            /// Invoke.
            /// </summary>
            protected override void InvokeReceiver(Action receiver) { receiver(); }
        }

        [Fact]
        public void ReceiversAreInvokedAgainAfterOneThrew()
        {
            var calls = new Calls();
            int count = 0;
            calls.AddReceiver(() => { if (++count == 1) throw new InvalidOperationException(); });

            // The first call throws out of Invoke. The receiver stays registered and runs again on
            // the second call, so the count reaches 2.
            Assert.Throws<InvalidOperationException>(() => calls.Invoke());
            calls.Invoke();
            Assert.Equal(2, count);
        }

        [Fact]
        public void APropertyPathThroughAStructIsWritten()
        {
            PlayerLoop.Reset();
            var rect = new GameObject("Rect").AddComponent<RectTransform>();
            var property = new PropertyDelegate();
            typeof(PropertyDelegate).GetField("_target", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(property, rect);
            // A dotted path whose first step, sizeDelta, is a struct.
            typeof(PropertyDelegate).GetField("_propertyName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(property, "sizeDelta.x");

            Assert.True(property.Initialize<float>());
            property.SetValue(40f);
            // Only x changes, and y keeps the 100 the new RectTransform starts with. This shows
            // the struct was written back to the transform.
            Assert.Equal(new Vector2(40f, 100f), rect.sizeDelta);
            PlayerLoop.Reset();
        }
    }
}
