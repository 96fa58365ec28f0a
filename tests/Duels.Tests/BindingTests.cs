using UnityEngine;
using UnityEngine.UI;
using Vellatix;
using Vellatix.Duels;
using Vellatix.Json;
using Xunit;

namespace Duels.Tests
{
    public class BindingTests
    {
        static BattleStatus Status(string info) { return Hash.FromString("{\"info\":\"" + info + "\"}").CreateDecoding<BattleStatus>(); }

        // a list item prefab as the game loads it: view -> formatter -> text receiver, updated only while the view is shown
        [Fact]
        public void PrefabBindingFollowsItsViewWhileShown()
        {
            PlayerLoop.Reset();
            var view = Object.Instantiate(Resources.Load<GameObject>("DB/GUI/ListItems/BattleStatus@Prefab")).GetComponent<CharacterStatusGUIView>();
            var text = view.transform.Find("Name").GetComponent<Text>();

            view.OnParams(new object[] { Status("Burning") });
            view.Show();
            Assert.Equal("Burning", text.text);

            view.Hide();
            view.OnParams(new object[] { Status("Poisoned") });
            view.UpdateReceivers();
            Assert.Equal("Burning", text.text);

            view.Show();
            Assert.Equal("Poisoned", text.text);
            PlayerLoop.Reset();
        }
    }
}
