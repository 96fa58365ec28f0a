using System.Linq;
using UnityEngine;
using Vellatix;
using Vellatix.Duels;
using Xunit;
using Object = UnityEngine.Object;

namespace Duels.Tests
{
    public class GameServerTests : GameSession
    {
        [Fact]
        public void RejectedRequestShowsItsErrorThroughServerErrors()
        {
            // only a part from the inventory may be sent to the clan: the server answers {"error": {"code": 600, ...}}
            App.instance.SendPartToClan(App.instance.profile.character.parts[0]);
            RunUntil(() => Object.FindObjectsOfType<ErrorGUIView>().Any(v => v.errorText == "Unknown part"));
        }

        [Fact]
        public void RefusedLevelUpTakesTheCallersErrorBranch()
        {
            // Bash has 3 of the 10 cards a level needs: the server answers {"error": {"code": 100, ...}} and no action
            var bash = App.instance.profile.actions.First(a => a.info.name == "Bash");
            App.instance.ActionLevelUp(bash);
            RunUntil(() => Object.FindObjectsOfType<ErrorGUIView>().Any(v => v.errorText == "General error"));
            // The error branch must leave the action in the profile.
            Assert.Contains(bash, App.instance.profile.actions);
        }

        [Fact]
        public void LevelUpCallsTheCallersCallbackOnceDone()
        {
            // Slash has 12 of the 10 cards a level needs
            bool called = false;
            App.instance.ActionLevelUp(App.instance.profile.actions.First(a => a.info.name == "Slash"), () => called = true);
            RunUntil(() => called);
            // After the callback, Slash must be at level 2.
            Assert.Equal(2, App.instance.profile.actions.First(a => a.info.name == "Slash").lvl);
        }

        [Fact]
        public void WithNoServerBuyingACrateShowsTheNetworkError()
        {
            // FreePort's probe is already closed, so nothing listens there and the request fails
            // on the network.
            PointAt(FreePort());
            App.instance.BuyCrate("CommonCrate");
            // Any error text is enough here.
            RunUntil(() => Object.FindObjectsOfType<ErrorGUIView>().Any(v => v.hasText));
        }
    }
}
