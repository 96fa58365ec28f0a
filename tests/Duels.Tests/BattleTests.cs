/*
 * Exercises fights end to end through the menus, and separately the fight scene's components on
 * their own. BattleTests and WinStreakTests derive from GameSession and drive the UI by tapping
 * named buttons and waiting on frames and popups. They check results both in the client profile
 * and in the server's profile JSON; WinStreakTests seeds a stronger part so every fight is won.
 * BattleSceneTests builds bare objects, sets private fields by reflection and advances the player
 * loop frame by frame, resetting it before and after each test.
 */
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Vellatix;
using Vellatix.Duels;
using Xunit;

namespace Duels.Tests
{
    public class BattleTests : GameSession
    {
        static GUIFrameInfo Frame(string name) { return DB.GetItem<GUIFrameInfo>(name, true); }

        // the menu's fight button shows the opponent; the versus screen's Fight plays the server's battle in the fight scene
        internal static LootBattle Fight(BaseBattle previous)
        {
            // A throwaway object carries the fight button, so the fight starts just as the menu
            // button would start it.
            new GameObject("Fight").AddComponent<GUIButtonLootFight>().StartLootFight();
            RunUntil(() => Object.FindObjectsOfType<VersusGUIView>().Any(v => v.showed && v.item != null));
            Tap(Object.FindObjectOfType<VersusGUIView>(), "Fight");
            // The controller still holds the last fight with battleEnded already true. Comparing
            // against previous keeps the wait from ending at once; pass null for the first fight.
            RunUntil(() => BattleController.instance != null && BattleController.instance.battle != previous && BattleController.instance.battleEnded);
            Assert.Equal("BattleScreen", GUIFrames.instance.GetCurrentFrameInfo().name);
            // The cast throws if the controller holds any other kind of battle.
            return (LootBattle)BattleController.instance.battle;
        }

        [Fact]
        public void WonLootBattleLeavesTheGrantedCrateWhichOpensIntoItsParts()
        {
            RunUntil(() => GUIFrames.instance.IsShowed(Frame("MainMenu")));
            var battle = Fight(null);
            // Fights again while losing, at most five more times. Each loss must show LootLose
            // with no crate granted before going back to the menu.
            for (int i = 0; i < 5 && !battle.isWin; i++)
            {
                var lose = DB.GetItem<GUIPopupInfo>("LootLose", true);
                RunUntil(() => GUIPopups.instance.IsShowed(lose));
                Assert.Null(battle.crateReward);
                Tap(GUIPopups.instance.GetComponent(lose), "Continue");
                RunUntil(() => GUIFrames.instance.IsShowed(Frame("MainMenu")));
                battle = Fight(battle);
            }
            RunUntil(() => GUIFrames.instance.IsShowed(Frame("LootWin")));

            // The server keeps the granted crate under _reward until it is opened; its info field
            // is the crate's name.
            var crateName = (string)ServerProfile()["_reward"]["info"];
            Assert.Equal(crateName, battle.crateReward.info.name);
            // The client holds that same crate object as the profile's unclaimed reward.
            Assert.Same(battle.crateReward, App.instance.profile.unclaimedReward);

            Tap(GUIFrames.instance.GetCurrentFrame(), "Continue");
            RunUntil(() => GUIFrames.instance.IsShowed(Frame("MainMenuCrate")));
            var partsBefore = App.instance.profile.inventory.parts.Length;
            Tap(GUIFrames.instance.GetCurrentFrame(), "Open");
            RunUntil(() => Object.FindObjectsOfType<RewardGUIView>().Any(v => v.showed));

            // Every reward of this opened crate is a character part; Cast throws on any other
            // kind.
            var parts = Object.FindObjectOfType<RewardsGUIView>().crate.rewards.Cast<CharacterPartReward>().Select(r => r.characterPart).ToArray();
            Assert.Equal(crateName, Object.FindObjectOfType<RewardsGUIView>().crate.info.name);
            // The crate yields exactly its configured amount of parts.
            Assert.Equal(DB.GetItem<CrateInfo>(crateName).amount, parts.Length);
            Assert.Contains(Object.FindObjectOfType<RewardGUIView>().part, parts);
            var serverParts = ServerProfile()["inventory"]["items"].AsArray().Select(p => (string)p["__id"]).ToArray();
            // Each part is in the server inventory (matched by __id) and in the client inventory.
            // The client inventory grew by exactly their count, and the server's _reward is gone
            // once the crate is opened.
            Assert.All(parts, p => Assert.Contains(p.id, serverParts));
            Assert.All(parts, p => Assert.Contains(p, App.instance.profile.inventory.parts));
            Assert.Equal(partsBefore + parts.Length, App.instance.profile.inventory.parts.Length);
            Assert.Null(ServerProfile()["_reward"]);

            // Each part's reward view is taken in turn; after the last one the menu returns and
            // the unclaimed reward is cleared.
            foreach (var part in parts)
            {
                RunUntil(() => Object.FindObjectsOfType<RewardGUIView>().Any(v => v.showed && v.part == part));
                Tap(Object.FindObjectsOfType<RewardGUIView>().First(v => v.showed && v.part == part), "Take");
            }
            RunUntil(() => GUIFrames.instance.IsShowed(Frame("MainMenu")));
            Assert.Null(App.instance.profile.unclaimedReward);
        }

        [Fact]
        public void RerollOnTheVersusScreenFightsTheNextOpponent()
        {
            RunUntil(() => GUIFrames.instance.IsShowed(Frame("MainMenu")));
            new GameObject("Fight").AddComponent<GUIButtonLootFight>().StartLootFight();
            RunUntil(() => Object.FindObjectsOfType<VersusGUIView>().Any(v => v.showed && v.item != null));
            var versus = Object.FindObjectOfType<VersusGUIView>();
            var first = versus.opponentName;
            // Reroll must be offered and must change the shown opponent before Fight is tapped.
            Assert.True(versus.transform.Find("Reroll").gameObject.activeSelf);
            Tap(versus, "Reroll");
            RunUntil(() => versus.opponentName != first);
            var rerolled = versus.opponentName;
            Tap(versus, "Fight");
            RunUntil(() => BattleController.instance != null && BattleController.instance.battleEnded);
            // The fight is played against the rerolled opponent, not the first one shown.
            Assert.Equal(rerolled, BattleController.instance.battle.player2Character.name);
        }

        [Fact]
        public void RankedBattleShowsTheRatingChangeAndReturnsToTheMenu()
        {
            RunUntil(() => GUIFrames.instance.IsShowed(Frame("MainMenu")));
            // Starts the ranked battle directly on the app, without a menu button.
            App.instance.StartRankedBattle("g1", "5a0000000000000000000004");
            RunUntil(() => Object.FindObjectsOfType<VersusGUIView>().Any(v => v.showed && v.item != null));
            Tap(Object.FindObjectOfType<VersusGUIView>(), "Fight");

            RunUntil(() => BattleController.instance != null && BattleController.instance.battleEnded);
            var battle = (RankedBattle)BattleController.instance.battle;
            // The popup is chosen from the outcome, so either outcome passes; the rating text must
            // be +15 after a win and -10 after a loss.
            var popup = DB.GetItem<GUIPopupInfo>(battle.isWin ? "RankedWin" : "RankedLose", true);
            RunUntil(() => GUIPopups.instance.IsShowed(popup));
            Assert.Equal(battle.isWin ? "+15" : "-10", GUIPopups.instance.GetComponent(popup).transform.Find("Rating").GetComponent<Text>().text);
            Tap(GUIPopups.instance.GetComponent(popup), "Continue");
            RunUntil(() => GUIFrames.instance.IsShowed(Frame("MainMenu")));
        }

        // a falling projectile that is not to hit, still falling after three seconds, calls no hit when its fight has ended
        [Fact]
        public void FallingProjectileWithoutHitCallsNoHit()
        {
            RunUntil(() => GUIFrames.instance.IsShowed(Frame("MainMenu")));
            Fight(null);
            // Counts every action committed from here on; the fight has already ended, so only the
            // projectile could add to it.
            int hits = 0;
            System.Action<BattleAction> hit = a => hits++;
            BattleController.OnActionCommitted += hit;
            var projectile = new GameObject("Meteor").AddComponent<FallingActionProjectile>();
            projectile.callHit = false;
            // Raising the private destroy delay to 4 seconds keeps the projectile alive through
            // the 3.5-second wait, so the final check can still see it.
            typeof(FallingActionProjectile).GetField("_delayBeforeDestroy", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(projectile, 4f);
            // Set up on the ended fight's current action, aimed at the first player's transform.
            projectile.Setup(BattleController.instance.currentAction, BattleController.instance.player1Controller.transform);
            // Runs 3.5 seconds of game time: past three seconds of falling, but short of the
            // 4-second destroy delay.
            float end = Time.time + 3.5f;
            RunUntil(() => Time.time > end);
            BattleController.OnActionCommitted -= hit;
            Assert.Equal(0, hits);
            // Still alive at the end, so the zero count is not explained by an early destroy.
            Assert.True(projectile != null);
        }
    }
    // a sword that wins every duel
    public class WinStreakTests : GameSession
    {
        /// <summary>
        /// Sets the value of the part at index 6 of the seeded player to 500 before the session
        /// starts, so every loot fight is a win.
        /// </summary>
        public WinStreakTests() : base(seed => seed["player"]["parts"][6]["value"] = 500) { }

        /// <summary>
        /// After a win the menu may be MainMenu or MainMenuCrate. With ?. a missing current frame
        /// counts as not in the menu, and InProcess excludes a frame switch still under way.
        /// </summary>
        static bool InMenu() { return new[] { "MainMenu", "MainMenuCrate" }.Contains(GUIFrames.instance.GetCurrentFrameInfo()?.name) && !GUIFrames.instance.InProcess(); }

        [Fact]
        public void ThirdLootWinInARowShowsTheWinstreakRewardAndReachesTheMenu()
        {
            // Read before any fight, so the final check sees exactly what the streak added.
            var keys = GameDefaults.instance.keyCurrencyInfo.value;
            LootBattle battle = null;
            for (int i = 0; i < 3; i++)
            {
                RunUntil(() => InMenu());
                battle = BattleTests.Fight(battle);
                Assert.True(battle.isWin);
                // Each win shows LootWin; Continue is tapped only after its transition has
                // settled.
                RunUntil(() => GUIFrames.instance.GetCurrentFrameInfo()?.name == "LootWin" && !GUIFrames.instance.InProcess());
                Tap(GUIFrames.instance.GetCurrentFrame(), "Continue");
            }
            // The third consecutive win carries a single reward, and it is the winstreak one.
            Assert.True(battle.rewards.Single().isWinstreakReward);
            RunUntil(() => Popup<RewardGUIView>() != null && Popup<RewardGUIView>().transform.Find("Keys").gameObject.activeSelf);
            Assert.Equal("Keys +2", Popup<RewardGUIView>().transform.Find("Keys").GetComponent<Text>().text);
            Tap(Popup<RewardGUIView>(), "Take");
            RunUntil(() => InMenu());
            // The winstreak reward adds 2 keys, shown as Keys +2 and reflected in the currency
            // value.
            Assert.Equal(keys + 2, GameDefaults.instance.keyCurrencyInfo.value);
        }

        [Fact]
        public void DungeonBattlePlaysTheCryptBossToTheResultScreen()
        {
            RunUntil(() => InMenu());
            // Opens the dungeon through a throwaway button object, as the loot fight does.
            new GameObject("Dungeon").AddComponent<GUIButtonDungeonBattle>().Show();
            RunUntil(() => Object.FindObjectsOfType<VersusGUIView>().Any(v => v.showed && v.isDungeon));
            // The versus screen's opponent is the Boss character.
            Assert.Same(DB.GetItem<CharacterInfo>("Boss"), Object.FindObjectOfType<VersusGUIView>().opponentCharacterInfo);

            // No Fight tap is made: the test expects the dungeon battle to play to its end from
            // the versus screen.
            RunUntil(() => BattleController.instance != null && BattleController.instance.battleEnded);
            var battle = (DungeonBattle)BattleController.instance.battle;
            Assert.Same(DB.GetItem<DungeonInfo>("Crypt"), battle.dungeon.info);
            // As with loot fights, the granted crate matches the server's _reward and is the
            // profile's unclaimed reward.
            Assert.Equal((string)ServerProfile()["_reward"]["info"], battle.crateReward.info.name);
            Assert.Same(battle.crateReward, App.instance.profile.unclaimedReward);
            RunUntil(() => GUIFrames.instance.GetCurrentFrameInfo()?.name == "LootWin");
        }
    }

    // the fight scene's parts on their own: effects, movement, camera and the fake fight
    public class BattleSceneTests : System.IDisposable
    {
        /// <summary>
        /// These tests build objects directly instead of booting, so each one starts and ends on a
        /// fresh player loop.
        /// </summary>
        public BattleSceneTests() { PlayerLoop.Reset(); }
        public void Dispose() { PlayerLoop.Reset(); }

        /// <summary>
        /// Sets a private instance field by name. GetField returns null for a wrong name, and the
        /// call then throws NullReferenceException.
        /// </summary>
        static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        [Fact]
        public void MirroredParticlesAreFlippedWithTheirScaleOffset()
        {
            var target = new GameObject("Target").transform;
            var point = new ParticlesInfo.ParticlesPoint { particles = new GameObject("Sparks") };
            // Mirrored setup flips z to -1; unmirrored keeps the unit scale.
            Assert.Equal(new Vector3(1, 1, -1), point.Setup(target, target, true).transform.localScale);
            Assert.Equal(Vector3.one, point.Setup(target, target, false).transform.localScale);
        }

        [Fact]
        public void CharacterTooCloseStepsBackFromItsTarget()
        {
            var fighter = new GameObject("Fighter");
            var body = fighter.AddComponent<Rigidbody>();
            var movement = fighter.AddComponent<CharacterMovement>();
            // Set to move backward at speed 2, half a unit short of the opponent on the x axis.
            Set(movement, "_direction", CharacterMovement.MoveDirection.Backward);
            Set(movement, "_moveSpeed", 2f);
            fighter.transform.position = new Vector3(3, 0, 0);
            movement.target = new GameObject("Opponent").transform;
            movement.target.position = new Vector3(3.5f, 0, 0);

            // After one 60 Hz frame the position is unchanged, but the rigidbody's x velocity is
            // negative, away from the opponent at x 3.5.
            PlayerLoop.RunFrame(1f / 60f);
            Assert.Equal(new Vector3(3, 0, 0), fighter.transform.position);
            Assert.True(body.velocity.x < 0);
        }

        [Fact]
        public void RotateCameraWaitsForTheFight()
        {
            // Clears the Fight singleton so the camera starts with no fight to follow.
            typeof(Singleton<Fight>).GetProperty("instance").SetValue(null, null);
            var errors = new System.Collections.Generic.List<string>();
            // Only exceptions are collected; other log types are ignored.
            Application.LogCallback log = (text, trace, type) => { if (type == LogType.Exception) errors.Add(text); };
            Application.logMessageReceived += log;
            new GameObject("Camera").AddComponent<Camera>().gameObject.AddComponent<FightRotateCamera>();
            // Three frames give the camera's updates a chance to run while no fight exists.
            for (int i = 0; i < 3; i++) PlayerLoop.RunFrame(1f / 60f);
            Application.logMessageReceived -= log;
            Assert.Empty(errors);
        }

        [Fact]
        public void MirroredBattleControllerIsTheMirroredCharacter()
        {
            var controller = DB.GetItem<CharacterInfo>("Human").InstantiateBattleController(Vector3.zero, true);
            var view = controller.GetComponent<CharacterView>();
            // The mirrored flag passed at instantiation must reach the character view's private
            // _mirrored field.
            Assert.True((bool)typeof(CharacterView).GetField("_mirrored", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view));
        }

        /// <summary>
        /// A minimal data source exposing a battle for a PropertyDelegate to read by name.
        /// </summary>
        class BattleSource : Vellatix.Binding.DataSource { public BaseBattle battle; }

        static BaseBattle Battle(string playerAction)
        {
            // A log with one player action and one opponent Slash, so the player side has exactly
            // one entry.
            return new BaseBattle(Vellatix.Json.Hash.FromString("{\"opponent\":{\"name\":\"Grimwald\"},\"log\":[{\"info\":\"" + playerAction + "\",\"isPlayer\":true},{\"info\":\"Slash\",\"isPlayer\":false}]}"));
        }

        [Fact]
        public void FightQueueShowsTheNewBattlesActions()
        {
            var go = new GameObject("Queue");
            // Kept inactive until the queue's source is wired, so activation reads the battle
            // through the set-up property.
            go.SetActive(false);
            var source = go.AddComponent<BattleSource>();
            source.battle = Battle("Bash");
            var queue = go.AddComponent<DataTranslatorFightQueue>();
            var property = new PropertyDelegate();
            Set(property, "_target", source);
            Set(property, "_propertyName", "battle");
            Set(queue, "_queueSource", property);
            go.SetActive(true);
            Assert.Equal("Bash", queue.playerActions.Single().info.name);

            source.battle = Battle("Heal");
            // After the source's battle is swapped, UpdateReceiver must replace the shown action
            // rather than add to it; Single fails on more than one.
            queue.UpdateReceiver();
            Assert.Equal("Heal", queue.playerActions.Single().info.name);
        }

        [Fact]
        public void FakeFightQueuesTheAddedAction()
        {
            var bash = DB.GetItem<BattleActionInfo>("Bash");
            new GameObject("Fight").AddComponent<FightFake>().AddAction(bash);
            // The fake fight's added action must be the next one in the scene's FightQueue.
            Assert.Same(bash, Object.FindObjectOfType<FightQueue>().Next().info);
        }
    }
}
