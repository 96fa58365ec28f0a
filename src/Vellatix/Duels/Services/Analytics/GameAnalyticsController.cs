/*
 * Sends events to GameAnalytics. Init clones the configured GameAnalytics object, gives the copy
 * the source's name, keeps it across scene loads and then initialises the SDK. Purchases become
 * Google Play business events, with the receipt unpacked for its json and signature. Key and
 * mastery flows become resource events, and newly rolled parts become design events. A division
 * change reports the previous division as a completed progression.
 */
using System.Linq;
using Vellatix.Json;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Events;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Vellatix.Duels
{
    public class GameAnalyticsController : BaseAnalyticsController
    {
        [SerializeField] private GameAnalyticsSDK.GameAnalytics _gameAnalyticsSrc;
        
        protected override void Init()
        {
            base.Init();
            
            GameAnalyticsSDK.GameAnalytics prefab = ObjectUtils.Clone(_gameAnalyticsSrc);
            prefab.name = _gameAnalyticsSrc.name;
            
            DontDestroyOnLoad(prefab);
            GameAnalytics.Initialize();
        }

        protected override void OnCratePurchased(Product product, Crate crate)
        {
            NewBusinessEvent(product, 1, "Crate", "PurchaseCrate");
        }
        
        protected override void OnRewardsPurchased(Product product, Reward[] rewards)
        {
            // Only the first reward decides the event. If it is a KeyReward, one business event is
            // sent; otherwise none is sent. First needs the array to hold at least one reward.
            Reward reward = rewards.First();
            if (reward is KeyReward)
            {
                NewBusinessEvent(product, 1, "Keys", "PurchaseKeys");
            }
        }

        protected override void OnCurrencySinked(CurrencyInfo currency, int amount, KeySinkTypes keySinkType, string id)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, currency.name, amount, keySinkType.ToString(), id);
        }

        protected override void OnCurrencySourced(CurrencyInfo currency, int amount, KeySourceTypes keySourceType, string id)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, currency.name, amount, keySourceType.ToString(), id);
        }

        protected override void OnMasterySinked(int amount, MasterySinkTypes type, string id)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink,  masteryPointsCurrencyInfo.name, amount, type.ToString(), id);
        }
        
        protected override void OnMasterySourced(int amount, MasterySourceTypes type, string id)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, masteryPointsCurrencyInfo.name, amount, type.ToString(), id);
        }
        
        protected override void OnNewItemRolled(CharacterPart part)
        {
            // The event id joins the part's info name and stat name, and the stat value is the
            // event value.
            GameAnalytics.NewDesignEvent($"NewPartRolled:{part.info.name}:{part.statInfo.name}", part.statValue);
        }
        
        protected override void OnDivisionChanged(DivisionInfo newDivision)
        {
            // Example: entering division index 3 looks up index 2 and reports it complete under
            // its league. When no division has an index one lower, nothing is sent.
            DivisionInfo divisionCompleted = DB.GetItems<DivisionInfo>().Where(d => d.index == newDivision.index - 1).FirstOrDefault();
            if (divisionCompleted != null)
            {
                GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, divisionCompleted.league.name.ToString(), divisionCompleted.name.ToString());
            }
        }
       
        private void NewBusinessEvent(Product product, int amount, string itemType, string cartType)
        {
            // The receipt is parsed as a hash whose "Payload" string is itself parsed for "json"
            // and "signature". Missing keys give empty strings.
            Hash root = Hash.FromString(product.receipt);
            Hash payload = Hash.FromString(root.GetString("Payload", string.Empty));

            string signature = payload.GetString("signature", string.Empty);
            string json = payload.GetString("json", string.Empty);
            
            // The price is sent in cents: a localizedPrice of 4.99 times 100 is 499, cast to int,
            // then multiplied by an amount of 1.
            GameAnalytics.NewBusinessEventGooglePlay(product.metadata.isoCurrencyCode, amount * (int)(product.metadata.localizedPrice * 100), itemType, product.definition.id, cartType, json, signature);
        }
    }
}
