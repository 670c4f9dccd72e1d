/*
 * Wraps Easy Mobile in-app purchasing. The constructor starts initialization and subscribes to its
 * static events, and once initialization succeeds the configured products are wrapped as
 * IAPProductInfo objects with their localized store data. ProcessIAP either reports an already
 * owned product right away or opens an IAP prefab for it. A completed purchase records the product
 * in an in-memory list and in PlayerPrefs under its Google Play id, closes that prefab and calls
 * the stored callback. Ownership is then answered from PlayerPrefs and that list, or separately
 * from the store.
 */
using EasyMobile;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BrivaRex.IAP
{
    public class IAPManager
    {
        public delegate void OnProductUpdated(bool isPurchased, string message);
        
        /// <summary>
        /// Null until OnInitializeSucceeded runs, and it stays null if no products are configured;
        /// GetProducts returns it as is.
        /// </summary>
        private IAPProductInfo[] products;
        private List<IAPProductInfo> purchasedProducts;

        /// <summary>
        /// One shared callback, replaced by each ProcessIAP call and invoked on purchase completion
        /// and on restore completion.
        /// </summary>
        private System.Action<bool> handler;
        private IAP iap;
        
        public bool IsReady => global::EasyMobile.InAppPurchasing.IsInitialized();
        
        public IAPManager()
        {
            global::EasyMobile.InAppPurchasing.InitializePurchasing();
            global::EasyMobile.InAppPurchasing.InitializeSucceeded += OnInitializeSucceeded;
            global::EasyMobile.InAppPurchasing.PurchaseCompleted += OnPurchaseCompleted;
            global::EasyMobile.InAppPurchasing.PurchaseFailed += OnPurchaseFailed;
            global::EasyMobile.InAppPurchasing.RestoreCompleted += OnRestoreCompleted;
            global::EasyMobile.InAppPurchasing.RestoreFailed += OnRestoreFailed;
            global::EasyMobile.InAppPurchasing.PurchaseDeferred += OnPurchaseDeffered;

            purchasedProducts = new List<IAPProductInfo>();
        }
        
        public IAPProductInfo[] GetProducts()
        {
            return products;
        }

        public IAPProduct[] GetProductsOffline()
        {
            // Reads the product list straight from the Easy Mobile settings, so unlike GetProducts
            // it does not depend on store initialization.
            IAPProduct[] items = EM_Settings.InAppPurchasing.Products;
            return items;
        }
                
        public bool IsPurchased(IAPProductInfo product)
        {
            // A PlayerPrefs value of 1 under the Google Play id, written by OnPurchaseCompleted,
            // wins; otherwise only purchases completed during this session count.
            if (PlayerPrefs.GetInt(product.Id, 0) == 1)
            {
                return true;
            }

            return purchasedProducts.Contains(product);
        }

        public bool IsPurchased(IAPProduct product)
        {
            // Unlike the IAPProductInfo overload, a 1 stored under any store-specific id counts,
            // and the in-memory list is not consulted.
            foreach (var id in product.StoreSpecificIds)
            {
                if (PlayerPrefs.GetInt(id.id, 0) == 1)
                {
                    return true;
                }
            }
            
            return false;
        }

        public bool IsPurchased_2(IAPProductInfo product)
        {
            // Asks Easy Mobile by product name instead of using the local records.
            return global::EasyMobile.InAppPurchasing.IsProductOwned(product.product.Name);
        }
        
        public void Purchase(IAPProductInfo product)
        {
            Debug.Log("Purchase : " + product.Id);
            Debug.Log("Purchase type : " + product.product.Type);
            global::EasyMobile.InAppPurchasing.Purchase(product.product);
        }

        public void Restore()
        {
            global::EasyMobile.InAppPurchasing.RestorePurchases();
        }

        public void ProcessIAP(IAPProductInfo product, Action<bool> handler)
        {
            Debug.Log("ProcessIAP - product.Id = " + product.Id + " prefs product purchased = " + PlayerPrefs.GetInt(product.Id, 0));
            
            this.handler = handler;

            // If the product has been purchased, let fire handler callback right away.
            if (IsPurchased(product))
            {
                if (handler != null)
                {
                    handler.Invoke(true);
                }
                
                return;
            }

            // The prefab comes from PluginManager resources; if instantiation yields nothing, no
            // UI opens and the stored callback is only invoked by a later purchase or restore
            // event.
            iap = UnityEngine.Object.Instantiate(PluginManager.Instance.Resources.InAppPurchase);
            if (iap)
            {
                iap.Init(product);
            }
        }


        /// <summary>
        /// Returns the id of the Google Play store entry, or null when the product has none;
        /// IAPProductInfo.Id uses the same rule.
        /// </summary>
        private string GetProductId(IAPProduct product)
        {
            foreach (var id in product.StoreSpecificIds)
            {
                if (id.store == IAPStore.GooglePlay)
                {
                    return id.id;
                }
            }
            
            return null;
        }

        private void OnInitializeSucceeded()
        {
            Debug.Log("OnInitializeSucceeded");

            IAPProduct[] rawProducts = EM_Settings.InAppPurchasing.Products;

            if (rawProducts == null || rawProducts.Length == 0)
            {
                return;
            }

            // The wrappers are rebuilt from scratch each time initialization succeeds.
            this.products = new IAPProductInfo[rawProducts.Length];
            
            for (int i = 0; i < rawProducts.Length; i++)
            {
                this.products[i] = new IAPProductInfo(this, rawProducts[i]);
            }
        }
        
        private void OnPurchaseCompleted(IAPProduct product)
        {
            string productId = GetProductId(product);
            
            Debug.Log("OnPurchaseCompleted(" + productId + ")");
            
            // Every wrapper whose Id equals the Google Play id is notified and added to the list,
            // so duplicate ids each get an entry.
            for (int i = 0; i < products.Length; i++)
            {
                if (products[i].Id == productId)
                {
                    if (products[i].onProductUpdated != null)
                    {
                        products[i].onProductUpdated.Invoke(true, "Success");
                    }
                    
                    purchasedProducts.Add(products[i]);
                }
            }

            // Persisting the flag lets IsPurchased still report true after a restart.
            PlayerPrefs.SetInt(productId, 1);
            PlayerPrefs.Save();

            // Unity's object test is false for a destroyed or never-created prefab, so this only
            // closes a live one.
            if (iap)
            {
                iap.DestroyIAP();
            }
            
            if (handler != null)
            {
                handler.Invoke(true);
            }
        }
        
        private void OnPurchaseFailed(IAPProduct product)
        {
            Debug.Log("OnPurchaseFailed(" + product.Id + ")");
            
            for (int i = 0; i < products.Length; i++)
            {
                // Only wrappers whose Id equals product.Id are told of the failure; the shared
                // callback is not called.
                if (products[i].Id == product.Id)
                {
                    if (products[i].onProductUpdated != null)
                    {
                        products[i].onProductUpdated.Invoke(false, "Failed");
                    }
                }
            }
            
        }
        
        private void OnPurchaseDeffered(IAPProduct product)
        {
            Debug.Log("OnPurchaseDeffered(" + product.Id + ")");
        }
        
        private void OnRestoreCompleted()
        {
            Debug.Log("OnRestoreCompleted");

            // A restore reports success through the same callback used by ProcessIAP.
            if (handler != null)
            {
                handler.Invoke(true);
            }
        }

        private void OnRestoreFailed()
        {
            Debug.Log("OnRestoreFailed");
        }
    }

    /// <summary>
    /// Wraps one configured product for display, with the localized title, description and price
    /// fetched once at construction.
    /// </summary>
    public class IAPProductInfo
    {
        /// <summary>
        /// Set by callers to hear purchase success ("Success") or failure ("Failed") for this
        /// product.
        /// </summary>
        public IAPManager.OnProductUpdated onProductUpdated;
        
        public readonly IAPProduct product;
        public readonly UnityEngine.Purchasing.ProductMetadata info;
        
        private readonly IAPManager manager;
        
        public bool IsPurchased => manager.IsPurchased(this);
        public string Id => GetProductId(product);
        public string LocalizedTitle => RemoveBracesIfAny(this.info.localizedTitle);
        public string LocalizedDescription => this.info.localizedDescription;
        public string LocalizedPrice => this.info.localizedPriceString;

        public IAPProductInfo(IAPManager manager, IAPProduct product)
        {
            this.manager = manager;
            this.product = product;
            this.info = global::EasyMobile.InAppPurchasing.GetProductLocalizedData(product.Name);
        }


        private string GetProductId(IAPProduct product)
        {
            foreach (var id in product.StoreSpecificIds)
            {
                if (id.store == IAPStore.GooglePlay)
                {
                    return id.id;
                }
            }
            
            return null;
        }

        string RemoveBracesIfAny(string value)
        {
            // Cuts from the last opening parenthesis: "Gold Pack (My Game)" becomes "Gold Pack "
            // with its trailing space, and a title without one is returned whole.
            int bracePos = value.LastIndexOf('(');
            
            if (bracePos < 0)
            {
                return value;
            }
            
            return value.Remove(bracePos);
        }
    }
}
