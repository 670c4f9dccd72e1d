// Stand-in for EasyMobile (in-app purchases, ads) and Unity IAP's ProductMetadata. It answers unpaid:
// only the ...ForTest calls, made by a test, complete a purchase or ready and finish an ad.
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
        public string localizedPriceString { get; init; }
        public string localizedTitle { get; init; }
        public string localizedDescription { get; init; }
    }
}

namespace EasyMobile
{
    public enum IAPProductType { NonConsumable }

    public enum IAPStore { GooglePlay }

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
        record File(IAPSettings InAppPurchasing);

        public static IAPSettings InAppPurchasing => settings ??= Resources.Load<TextAsset>("EM_Settings") is TextAsset a
            ? JsonSerializer.Deserialize<File>(a.text, new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } }).InAppPurchasing
            : new IAPSettings();
    }

    public static class InAppPurchasing
    {
        static bool ready, pending;
        static readonly HashSet<string> owned = new();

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
            if (!pending)
                Engine.Later(() =>
                {
                    ready = true;
                    InitializeSucceeded?.Invoke();
                });
            pending = true;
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
            Engine.Print("[store] restore: " + (owned.Count > 0 ? "completed" : "failed"));
            (owned.Count > 0 ? RestoreCompleted : RestoreFailed)?.Invoke();
        }

        /// <summary>
        /// Builds the metadata from the price, title and description in the settings file rather
        /// than from the store's localized data. It gives null until the frame after
        /// InitializePurchasing, or for a name that is not in the settings.
        /// </summary>
        public static ProductMetadata GetProductLocalizedData(string productName) =>
            Array.Find(EM_Settings.InAppPurchasing.Products, x => x.Name == productName) is IAPProduct p && ready
                ? new ProductMetadata
                {
                    localizedPriceString = p.Price, localizedTitle = p.Title, localizedDescription = p.Description
                }
                : null;

        // Test-only: only a test calls this, standing for a store that took the payment.
        public static void CompletePurchaseForTest(IAPProduct product)
        {
            owned.Add(product.Name);
            Engine.Print("[store] purchase " + product.Name + ": completed");
            PurchaseCompleted?.Invoke(product);
        }
    }

    public enum AdNetwork { IronSource, UnityAds }

    // The same names at the same values as AdNetwork.
    public enum RewardedAdNetwork { IronSource, UnityAds }

    public class AdPlacement
    {
        public static readonly AdPlacement Default = new() { Name = "Default" };
        public string Name { get; private init; }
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

        /// <summary>
        /// Raises neither RewardedAdCompleted nor RewardedAdSkipped, whereas a real rewarded ad
        /// raises one of them when it closes.
        /// </summary>
        public static void ShowRewardedAd()
        {
            Engine.Print(ready ? "[ads] rewarded ad shown" : "[ads] no rewarded ad ready");
            ready = false;
        }

        // Test-only: a test readies an ad, and finishes the one shown.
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
