using System;
using System.Collections.Generic;
using UnityEngine;
using Vellatix;
using Vellatix.Duels;
using Vellatix.Json;
using Xunit;

namespace Duels.Tests
{
    public class SdkTests
    {
        [Fact]
        public void StoreModulePurchaseEndsInPurchaseFailedAndGrantsNothing()
        {
            PlayerLoop.Reset();
            var failed = new List<string>();
            bool granted = false;
            Action<string> onFail = r => failed.Add(r);
            Action<IDictionary<string, object>> onSuccess = j => granted = true;
            Store.OnPurchaseFail += onFail;
            Store.OnPurchaseSuccess += onSuccess;
            try
            {
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Boot/AppModules"));
                for (int i = 0; i < 5; i++) PlayerLoop.RunFrame(1f / 60f);
                var store = Assert.IsType<UnityIAPStore>(Store.implementation);

                var shop = Hash.FromString("{\"specialCrate\":{\"info\":\"SpecialCrate\",\"sku\":\"special_crate\",\"amount\":1}," +
                    "\"inapp\":{\"info\":\"KeysPackSmall\",\"sku\":\"keys_small\",\"amount\":10}}");
                var products = new IProduct[] { shop.GetDecoding<SpecialCrateReceipt>("specialCrate"), shop.GetDecoding<InAppReceipt>("inapp") };
                store.QueryProducts(products);
                PlayerLoop.RunFrame(1f / 60f);
                Assert.True(store.isReady);

                foreach (var product in products) store.Purchase(product);
                PlayerLoop.RunFrame(1f / 60f);
                Assert.Equal(new[] { "PaymentDeclined", "PaymentDeclined" }, failed);
                Assert.False(granted);
            }
            finally
            {
                Store.OnPurchaseFail -= onFail;
                Store.OnPurchaseSuccess -= onSuccess;
                PlayerLoop.Reset();
            }
        }

        [Fact]
        public void FacebookLoginReportsFalseAndRegistersNothing()
        {
            PlayerLoop.Reset();
            bool? loggedIn = null;
            bool registered = false;
            Action after = () => registered = true;
            FacebookManager.AfterLogin += after;
            try
            {
                FacebookManager.instance.Login(r => loggedIn = r.result);
                PlayerLoop.RunFrame(1f / 60f);
                Assert.False(loggedIn);
                Assert.False(registered);
            }
            finally
            {
                FacebookManager.AfterLogin -= after;
                PlayerLoop.Reset();
            }
        }
    }
}
