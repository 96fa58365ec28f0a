/*
 * Opens clan, ranking and shop screens by adding their button components to new objects or calling
 * show methods, then waits with RunUntil and taps named child buttons. Results are checked on both
 * sides: in shown texts and client controllers, and on the server through Command, which sends a
 * request with the player's id to server.game.Handle. LeaveClan builds on OpenClan, so tests that
 * need the player outside a clan start from the search screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Vellatix;
using Vellatix.Duels;
using Xunit;

namespace Duels.Tests
{
    // clan, ranking and shop screens as their buttons call them, against the server stand-in
    public class SocialTests : GameSession
    {
        /// <summary>
        /// Returns the component only while the current frame is shown, else null, so RunUntil
        /// waits for the frame to finish showing.
        /// </summary>
        static T Frame<T>() where T : Component
        {
            var frame = GUIFrames.instance.GetCurrentFrame();
            return frame != null && frame.showed ? frame.GetComponent<T>() : null;
        }

        static IEnumerable<string> Texts(Component form)
        {
            // Collects the text of every Text under the form, including nested entries.
            return form.GetComponentsInChildren<Text>().Select(t => t.text);
        }

        JsonObject Command(string name)
        {
            // Asks the server directly and returns its JSON answer, leaving the client untouched.
            return server.game.Handle(name, new JsonObject { ["id"] = server.game.playerId });
        }

        ClanGUIView OpenClan()
        {
            // A button component on a new object; Show opens the clan frame the same way the real
            // button would.
            new GameObject("clan button").AddComponent<GUIButtonClan>().Show();
            RunUntil(() => Frame<ClanGUIView>() != null);
            return Frame<ClanGUIView>();
        }

        ClanSearchFrameGUIView LeaveClan()
        {
            var clan = OpenClan();
            // The Leave button sits on the Info tab, which must be opened first.
            Tap(clan, "InfoTab");
            Tap(clan, "Info/Leave");
            RunUntil(() => Frame<ClanSearchFrameGUIView>() != null);
            return Frame<ClanSearchFrameGUIView>();
        }

        [Fact]
        public void ClanChatMessageWrittenReachesTheClanScreen()
        {
            var clan = OpenClan();
            // Sends only once the realtime connection is up.
            RunUntil(() => Realtime.instance.isConnected);
            clan.transform.Find("Chat/Input").GetComponent<InputField>().text = "Hello wolves";
            Tap(clan, "Chat/Send");
            RunUntil(() => Texts(clan).Contains("Hello wolves"));
            // The message must also be stored as the player's own chat message.
            Assert.Contains(clan.messages.OfType<ChatPlayerMessage>(), m => m.msg == "Hello wolves" && m.isPlayer);
        }

        [Fact]
        public void ExchangingAStoragePartPutsItOnTheCharacter()
        {
            var clan = OpenClan();
            Tap(clan, "InfoTab");
            clan.transform.Find("Info/Storage").GetComponentInChildren<Button>().onClick.Invoke();
            RunUntil(() => Popup<CharacterPartCompareGUIView>() != null);
            Tap(Popup<CharacterPartCompareGUIView>(), "Exchange");

            // The client character must gain part p100, and the server's clan storage must list a
            // part with id p003.
            RunUntil(() => App.instance.profile.character.parts.Any(p => p.id == "p100"));
            Assert.Contains(Command("/clan")["clan"]["storage"].AsArray(), s => (string)s["part"]["__id"] == "p003");
        }

        [Fact]
        public void TheClanSourceTellsThePlayerHasAClan()
        {
            var source = new GameObject("clan source").AddComponent<DataSourceClan>();
            RunUntil(() => ClanController.instance.clan != null);
            Assert.True(source.hasClan);
        }

        [Fact]
        public void JoiningAClanFromItsInfoShowsItsScreen()
        {
            var search = LeaveClan();
            // Picks the clan listed as Night Owls on the search screen.
            var owls = search.GetComponentsInChildren<BaseClanGUIView>().First(c => c.name == "Night Owls");
            owls.GetComponent<Button>().onClick.Invoke();
            RunUntil(() => Popup<ClanInfoGUIView>() != null);
            Tap(Popup<ClanInfoGUIView>(), "Join");
            RunUntil(() => Frame<ClanGUIView>() != null && Frame<ClanGUIView>().name == "Night Owls");
            // The server must now report clan2 as the player's clan.
            Assert.Equal("clan2", Command("/clan")["clan"]["_id"].GetValue<string>());
        }

        [Fact]
        public void CreatingAClanShowsItsScreen()
        {
            Tap(LeaveClan(), "Create");
            RunUntil(() => Frame<ClanCreationGUIView>() != null);
            var create = Frame<ClanCreationGUIView>();
            create.transform.Find("Name").GetComponent<InputField>().text = "Dragons";
            Tap(create, "Create");
            RunUntil(() => Frame<ClanGUIView>() != null && Frame<ClanGUIView>().name == "Dragons");
            // The first member of the new clan on the server must have the leader role.
            Assert.Equal("leader", Command("/clan")["clan"]["members"][0]["role"].GetValue<string>());
        }

        [Fact]
        public void RankingGroupShowsItsEntries()
        {
            new GameObject("ranking button").AddComponent<GUIButtonRankingGroup>().Show();
            RunUntil(() => Popup<RankingGroupGUIView>() != null);
            var group = Popup<RankingGroupGUIView>();
            // Waits for all 16 rank entries; each entry text ends with ". " and the player name.
            RunUntil(() => group.GetComponentsInChildren<RankGUIView>().Length == 16);
            Assert.Contains(Texts(group), t => t.EndsWith(". Hero"));
            Assert.Contains(Texts(group), t => t.EndsWith(". Grimwald"));
        }

        [Fact]
        public void ShopPurchaseThroughShopControllerFailsAndGrantsNothing()
        {
            // Reads the key count from the server before buying, to compare after the failed
            // purchase.
            int keys = Command("/profiles/syncKeys")["_u"]["Keys@Value"].GetValue<int>();
            bool granted = false;
            Action<IDictionary<string, object>> onSuccess = j => granted = true;
            Store.OnPurchaseSuccess += onSuccess;
            try
            {
                RunUntil(() => Store.implementation.isReady);
                GUIGame.instance.ShowShopPopup();
                // Waits for the shop popup with exactly two products.
                RunUntil(() => Popup<ShopDataSource>() != null && Popup<ShopDataSource>().GetComponentsInChildren<ProductGUIView>().Length == 2);
                Popup<ShopDataSource>().GetComponentInChildren<ProductGUIView>().GetComponent<Button>().onClick.Invoke();
                // Passes once an error view shows PaymentDeclined.
                RunUntil(() => UnityEngine.Object.FindObjectsOfType<ErrorGUIView>().Any(e => e.errorText == "PaymentDeclined"));
                Assert.False(granted);
                // The server's key count must be unchanged.
                Assert.Equal(keys, Command("/profiles/syncKeys")["_u"]["Keys@Value"].GetValue<int>());
            }
            finally
            {
                Store.OnPurchaseSuccess -= onSuccess;
            }
        }
    }
}
