/*
 * Pre-battle versus screen that compares the player with an opponent and launches the fight. It
 * reads a BattleOpponentsPair from its item, or from a pair set later by a reroll or a random
 * battle, and builds comparison rows per stat. StartBattle either asks the App for a random battle
 * or loads the battle scene. After any scene load, a coroutine waits for the battle and the
 * BattleController, initialises and starts the battle, and hides the versus, loading and
 * connecting overlays. BattleController.OnInited marks the screen as ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Vellatix.Duels
{
    public class VersusGUIView : GUIItemView
    {
        [SerializeField]
        private GUIEffect _scrollEffect;

        /// <summary>
        /// Invoked once per show, as soon as an opponents pair is available.
        /// </summary>
        [SerializeField, MessageDelegateSettings()] private MessageDelegate[] _battleInitedMessages;

        /// <summary>
        /// Set on the first StartBattle and never reset in this class, so every later call returns
        /// early.
        /// </summary>
        bool _battleLoading;

        private BattleOpponentsPair _opponentsPair;
        /// <summary>
        /// Caches the item on the first non-null read; once StartBattle or RerollCharacter replaces
        /// the pair, the cached pair takes precedence over the item.
        /// </summary>
        private BattleOpponentsPair opponentsPair
        {
            get
            {
                if (_opponentsPair == null) { _opponentsPair = GetItem<BattleOpponentsPair>(); }
                return _opponentsPair;
            }
        }

        public bool loading { get; private set; }

        /// <summary>
        /// Null when there is no pair or the pair has no battle yet; StartBattle treats that as a
        /// request for a random battle.
        /// </summary>
        private BaseBattle battle { get { return opponentsPair == null ? null : opponentsPair.battle; } }

        public Character playerCharacter { get { return opponentsPair.player1Character; } }
        public List<CharacterStat> playerStats { get { return playerCharacter.stats; } }
        public string playerName { get { return playerCharacter.name; } }

        public Character opponentCharacter { get { return opponentsPair.player2Character; } }
        public List<CharacterStat> opponentStats { get { return opponentCharacter.stats; } }
        public string opponentName { get { return opponentCharacter.name; } }

        public bool isDungeon { get { return battle is DungeonBattle; } }

        /// <summary>
        /// Rerolling needs a pair and is allowed before a battle exists or when the battle is a
        /// LootBattle.
        /// </summary>
        public bool canOpponentBeRerolled {
            get { return opponentsPair != null && (battle == null || battle is LootBattle); }
        }

        /// <summary>
        /// Dungeon battles show the dungeon's boss; every other case uses the default character
        /// info.
        /// </summary>
        public CharacterInfo opponentCharacterInfo
        {
            get
            {
                if (isDungeon) return (battle as DungeonBattle).dungeon.info.bossCharacter;

                return GameDefaults.instance.defaultCharacterInfo;
            }
        }

        /// <summary>
        /// Built on every read: one row per ResistanceAffixInfo in the database, holding each
        /// side's resistance value, after which all rows are given one shared scale.
        /// </summary>
        public List<ResistStatVersusWrapper> resistsList
        {
            get
            {
                var resultList = new List<ResistStatVersusWrapper>();

                foreach (var resistAffix in DB.GetItems<ResistanceAffixInfo>())
                {
                    // FirstOrDefault is followed by .value, so each character needs a resistance
                    // entry for every affix.
                    resultList.Add(new ResistStatVersusWrapper(
                        resistAffix,
                        playerCharacter.resistances.Where(r => r.info == resistAffix).FirstOrDefault().value,
                        opponentCharacter.resistances.Where(r => r.info == resistAffix).FirstOrDefault().value));
                }

                // The largest value on either side, rounded up to a multiple of ten. For example,
                // a top value of 34 gives CeilToInt(3.4) * 10 = 40, so bars in different rows
                // share the same scale.
                var max = (Mathf.CeilToInt(resultList.Max(w => w.GetMaxPlayersValue()) / 10f) * 10);

                // Replaces each row's own rounded maximum set by the three-argument constructor.
                resultList.ForEach(w => w.UpdateMaxValue(max));

                return resultList;
            }
        }

        /// <summary>
        /// One row per BattleResultModificatorInfo; these keep the fixed maximum of 200 and are not
        /// rescaled.
        /// </summary>
        public List<BattleModifierVersusWrapper> modifiersList
        {
            get
            {
                var resultList = new List<BattleModifierVersusWrapper>();

                foreach (var modifier in DB.GetItems<BattleResultModificatorInfo>())
                {
                    resultList.Add(new BattleModifierVersusWrapper(
                        modifier,
                        playerCharacter.modifiers.Where(m => m.info == modifier).FirstOrDefault().value,
                        opponentCharacter.modifiers.Where(m => m.info == modifier).FirstOrDefault().value));
                }

                return resultList;
            }
        }

        /// <summary>
        /// Set true only in BattleController_OnInited.
        /// </summary>
        public bool canStart { get; private set; }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Both events are subscribed only while enabled.
            BattleController.OnInited += BattleController_OnInited;
            SceneLoader.OnSceneLoaded += SceneLoader_OnSceneLoaded;
        }
        protected override void OnDisable()
        {
            base.OnDisable();

            BattleController.OnInited -= BattleController_OnInited;
            SceneLoader.OnSceneLoaded -= SceneLoader_OnSceneLoaded;
        }

        protected override void OnShow()
        {
            // Interstitial ad loading starts before the base show runs.
            Singleton<Ads>.instance.LoadInterstitial();
            base.OnShow();

            StartCoroutine("C_OpponentPairInited");
        }

        /// <summary>
        /// Waits frame by frame until a pair exists, whether from the item or set later, then fires
        /// the configured messages.
        /// </summary>
        private IEnumerator C_OpponentPairInited()
        {
            while (opponentsPair == null) { yield return null; }
            MessageDelegateUtils.TryInvoke(_battleInitedMessages);
        }

        /// <summary>
        /// Started after any scene load while the view is enabled.
        /// </summary>
        IEnumerator C_InitBattleController()
        {
            // The loading flag is raised for bindings here and cleared in
            // BattleController_OnInited.
            loading = true;
            OnDataChanged();

            // Waits first for a battle, then for the loaded scene's BattleController, before
            // initialising.
            while (battle == null) { yield return 0; }

            while (BattleController.instance == null) { yield return 0; }

            BattleController.instance.Init(battle);
            // The overlays are hidden after Init and before StartBattle.
            Singleton<GUIGame>.instance.HideVersusScreen();
            Singleton<GUIGame>.instance.HideLoadingOverlay();
            Singleton<GUIGame>.instance.HideConnectingPopup();

            BattleController.instance.StartBattle();
        }

        private void SceneLoader_OnSceneLoaded(SceneInfo sceneInfo)
        {
            // Any loaded scene starts the coroutine, not only a battle scene.
            StartCoroutine(C_InitBattleController());
        }

        private void BattleController_OnInited()
        {
            loading = false;
            canStart = true;

            OnDataChanged();
        }

        /// <summary>
        /// One comparison row: a stat info, both sides' values, and the maximum that the progress
        /// bars divide by.
        /// </summary>
        public class StatVersusWrapper<T> where T : DBItem
        {
            public StatVersusWrapper(T statInfo, float playerValue, float opponentValue, float maxValue)
            {
                this.statInfo = statInfo;
                this.playerValue = playerValue;
                this.opponentValue = opponentValue;
                this.maxValue = maxValue;
            }

            public T statInfo { get; protected set; }
            public float playerValue { get; protected set; }
            public float opponentValue { get; protected set; }
            public float maxValue { get; protected set; }

            /// <summary>
            /// Fraction of the bar filled; for example, 15 against a maximum of 40 gives 0.375.
            /// </summary>
            public float progressPlayer { get { return playerValue / maxValue; } }
            public float progressOpponent { get { return opponentValue / maxValue; } }

            /// <summary>
            /// Returns the larger of the two values; on a tie the opponent's value, which is equal,
            /// is returned.
            /// </summary>
            public float GetMaxPlayersValue()
            {
                return (playerValue > opponentValue) ? playerValue : opponentValue;
            }
        }

        public class ResistStatVersusWrapper : StatVersusWrapper<ResistanceAffixInfo>
        {
            public ResistStatVersusWrapper(ResistanceAffixInfo statInfo, float playerValue, float opponentValue, float maxValue)
                : base(statInfo, playerValue, opponentValue, maxValue) { }

            /// <summary>
            /// The default maximum is the larger value rounded up to a multiple of ten, so 23
            /// against 17 gives 30; resistsList replaces it with a shared maximum.
            /// </summary>
            public ResistStatVersusWrapper(ResistanceAffixInfo statInfo, float playerValue, float opponentValue)
                : this(statInfo, playerValue, opponentValue, (playerValue > opponentValue) ? (Mathf.CeilToInt(playerValue / 10f) * 10) : (Mathf.CeilToInt(opponentValue / 10f) * 10)) { }

            public void UpdateMaxValue(float newMax)
            {
                maxValue = newMax;
            }
        }

        public class BattleModifierVersusWrapper : StatVersusWrapper<BattleResultModificatorInfo>
        {
            public BattleModifierVersusWrapper(BattleResultModificatorInfo statInfo, float playerValue, float opponentValue, float maxValue)
                : base(statInfo, playerValue, opponentValue, maxValue) { }

            /// <summary>
            /// Modifier rows use a fixed maximum of 200.
            /// </summary>
            public BattleModifierVersusWrapper(BattleResultModificatorInfo statInfo, float playerValue, float opponentValue)
                : this(statInfo, playerValue, opponentValue, 200) { }
        }

        #region actions
        /// <summary>
        /// Toggles the details panel: past halfway the effect plays with false, otherwise with
        /// true.
        /// </summary>
        public void ScrollDetails()
        {
            if (_scrollEffect == null) { return; }
            if (_scrollEffect.progress > 0.5) { _scrollEffect.Play(false); }
            else { _scrollEffect.Play(true); }
        }

        public void StartBattle()
        {
            // Ignores further taps once a start has begun.
            if (_battleLoading) { return; }

            _battleLoading = true;

            Singleton<GUIGame>.instance.ShowLoadingOverlay();

            // Without a battle, the App starts a random one and the returned loot battle replaces
            // the pair.
            if (battle == null)
            {
                Singleton<App>.instance.StartRandomBattle(true, (lootBattle) =>
                {
                    _opponentsPair = BattleOpponentsPair.FromBattle(lootBattle);
                    OnDataChanged();
                });
            }
            else
            {
                // Loads the battle's location; the scene-loaded handler continues with battle
                // setup.
                Singleton<SceneLoader>.instance.LoadBattle(battle.location, () => { });
            }
        }


        public void RerollCharacter()
        {

            // A reroll costs a rewarded ad. Only a Showed result fetches a new opponent and
            // rebuilds the pair from it; any other result shows an error overlay.
            Singleton<Ads>.instance.ShowRewarded((result) =>
            {
                if (result == Ads.RewardedResult.Showed)
                {
                    Debug.LogError("ADS::::REWARD");
                    Singleton<App>.instance.GetOpponent(true, (newOpponent) =>
                    {
                        _opponentsPair = BattleOpponentsPair.FromOpponent(newOpponent);
                        OnDataChanged();
                    });
                }
                else
                {
                    Singleton<GUIGame>.instance.ShowErrorOverlay("You cant reroll opponent right now");
                }
            });
        }

        #endregion
    }
}
