// Stand-in for EasyMobile (in-app purchases and ads) and Unity IAP's ProductMetadata: it answers unpaid;
// only the ...ForTest calls, made by a test, can complete a purchase or ready and finish an ad.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;
using UnityEngine.Purchasing;

namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }
}

namespace EasyMobile
{
    public enum IAPProductType { Consumable, NonConsumable, Subscription }

    public enum IAPStore { None, GooglePlay, AmazonAppStore, SamsungApps, MacAppStore, AppleAppStore, WinRT }

    public class IAPProduct
    {
        public class StoreSpecificId
        {
            public IAPStore store;
            public string id;
        }

        public string Name { get; set; }
        public string Id { get; set; }
        public IAPProductType Type { get; set; }
        public string Price { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string CurrencyCode { get; set; } = "USD";
        public StoreSpecificId[] StoreSpecificIds { get; set; } = new StoreSpecificId[0];
    }

    public class IAPSettings
    {
        public IAPProduct[] Products { get; set; } = new IAPProduct[0];
    }

    // Read from Resources/EM_Settings.json, which ships with the game.
    public static class EM_Settings
    {
        internal static IAPSettings settings;
        class File { public IAPSettings InAppPurchasing { get; set; } }

        public static IAPSettings InAppPurchasing => settings ??= Read();

        static IAPSettings Read()
        {
            var a = Resources.Load<TextAsset>("EM_Settings");
            var o = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };
            return (a ? JsonSerializer.Deserialize<File>(a.text, o)?.InAppPurchasing : null) ?? new IAPSettings();
        }
    }

    public static class InAppPurchasing
    {
        static bool ready, pending;
        static readonly HashSet<string> owned = new HashSet<string>();

        public static event Action InitializeSucceeded, RestoreCompleted, RestoreFailed;
        public static event Action<IAPProduct> PurchaseCompleted, PurchaseFailed, PurchaseDeferred;

        static InAppPurchasing() => Engine.Resetting += () =>
        {
            ready = pending = false;
            owned.Clear();
            EM_Settings.settings = null;
            InitializeSucceeded = RestoreCompleted = RestoreFailed = null;
            PurchaseCompleted = PurchaseFailed = PurchaseDeferred = null;
        };

        // Succeeds on the next frame.
        public static void InitializePurchasing()
        {
            if (ready || pending)
                return;
            pending = true;
            Engine.Later(() =>
            {
                pending = false;
                ready = true;
                InitializeSucceeded?.Invoke();
            });
        }

        public static bool IsInitialized() => ready;
        public static bool IsProductOwned(string productName) => owned.Contains(productName);

        public static void Purchase(IAPProduct product)
        {
            Engine.Print("[store] purchase " + product?.Name + ": failed");
            PurchaseFailed?.Invoke(product);
        }

        public static void RestorePurchases()
        {
            bool any = owned.Count > 0;
            Engine.Print("[store] restore: " + (any ? "completed" : "failed"));
            (any ? RestoreCompleted : RestoreFailed)?.Invoke();
        }

        public static ProductMetadata GetProductLocalizedData(string productName)
        {
            var p = Array.Find(EM_Settings.InAppPurchasing.Products, x => x.Name == productName);
            if (!ready || p == null)
                return null;
            decimal.TryParse(p.Price?.TrimStart('$'), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var price);
            return new ProductMetadata(p.Price, p.Title, p.Description, p.CurrencyCode, price);
        }

        // Test-only: only a test calls this, standing for a store that took the payment.
        public static void CompletePurchaseForTest(IAPProduct product)
        {
            owned.Add(product.Name);
            Engine.Print("[store] purchase " + product.Name + ": completed");
            PurchaseCompleted?.Invoke(product);
        }
    }

    public enum AdNetwork { None, AdColony, AdMob, AppLovin, AudienceNetwork, Chartboost, FairBid, IronSource, MoPub, TapJoy, UnityAds, Vungle }

    public enum RewardedAdNetwork
    {
        None = AdNetwork.None, AdColony = AdNetwork.AdColony, AdMob = AdNetwork.AdMob, AppLovin = AdNetwork.AppLovin,
        AudienceNetwork = AdNetwork.AudienceNetwork, Chartboost = AdNetwork.Chartboost, FairBid = AdNetwork.FairBid,
        IronSource = AdNetwork.IronSource, MoPub = AdNetwork.MoPub, TapJoy = AdNetwork.TapJoy, UnityAds = AdNetwork.UnityAds,
        Vungle = AdNetwork.Vungle
    }

    public class AdPlacement
    {
        public static readonly AdPlacement Default = new AdPlacement("Default");
        AdPlacement(string name) => Name = name;
        public string Name { get; }
        public override string ToString() => Name;
    }

    public class Advertising : MonoBehaviour
    {
        static bool ready;

        public static event Action<RewardedAdNetwork, AdPlacement> RewardedAdCompleted, RewardedAdSkipped;

        static Advertising() => Engine.Resetting += () =>
        {
            ready = false;
            RewardedAdCompleted = RewardedAdSkipped = null;
        };

        public static bool IsRewardedAdReady() => ready;

        public static void ShowRewardedAd()
        {
            Engine.Print(ready ? "[ads] rewarded ad shown" : "[ads] no rewarded ad ready");
            ready = false;
        }

        // Test-only: a test readies an ad, and later finishes the one shown.
        public static void SetRewardedAdReadyForTest(bool isReady) => ready = isReady;

        public static void FinishRewardedAdForTest(bool completed) =>
            (completed ? RewardedAdCompleted : RewardedAdSkipped)?.Invoke(RewardedAdNetwork.UnityAds, AdPlacement.Default);
    }
}

namespace EasyMobile.Internal
{
    public static class RuntimeHelper
    {
        public static void Init() { }
    }
}
