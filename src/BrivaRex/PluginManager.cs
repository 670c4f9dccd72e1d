using System;
using System.Collections;
using UnityEngine;
using BrivaRex.Ads;
using BrivaRex.Analytics;
using BrivaRex.IAP;
using BrivaRex.Localization.CSV;
using BrivaRex.UI;

namespace BrivaRex
{
    /// <summary>
    /// Holds the plugin managers. Made on first use on a GameObject of its own that is kept across
    /// scenes; its views live inactive under that object.
    /// </summary>
    public class PluginManager : MonoBehaviour
    {
        private static PluginManager instance;

        public LocalizationManager localization;
        public IAPManager iapManager;
        public AdManager adManager;
        public AnalyticsManager analytics;
        public UIManager ui;
        public PluginResources Resources;

        public static PluginManager Instance
        {
            get
            {
                if (!instance)
                {
                    var go = new GameObject("PluginManager");
                    DontDestroyOnLoad(go);
                    // Assigned before the managers are built: their constructors ask for Instance.
                    instance = go.AddComponent<PluginManager>();
                    instance.Init();
                }

                return instance;
            }
        }

        public static bool IsDebugBuild => Debug.isDebugBuild;

        public static void Log(string message)
        {
            Debug.Log(message);
        }

        private void Init()
        {
            Resources = new PluginResources(transform);
            localization = new LocalizationManager();
            iapManager = new IAPManager();
            adManager = new AdManager();
            analytics = new AnalyticsManager();
            ui = new UIManager();
        }

        public void RunAsCoroutine(Action action)
        {
            StartCoroutine(RunLater(action));
        }

        private IEnumerator RunLater(Action action)
        {
            yield return null;
            action();
        }
    }
}
