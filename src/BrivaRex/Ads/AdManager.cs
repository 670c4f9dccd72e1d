/*
 * Wraps the Easy Mobile rewarded-ad flow. The constructor attaches the Advertising component and
 * subscribes to its static completed and skipped events. ShowRewardAd stores a single callback and
 * shows an ad if one is loaded. The event handlers later pass true or false to that stored
 * callback through a coroutine on the PluginManager instance. A separate IsRewarded flag is kept
 * in PlayerPrefs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using EasyMobile;
using EasyMobile.Internal;
using Random = UnityEngine.Random;

namespace BrivaRex.Ads
{
    public class AdManager
    {
        /// <summary>
        /// Only the most recent callback is held; each ShowRewardAd call replaces it, even when no
        /// ad ends up being shown.
        /// </summary>
        private Action<bool> handler;
        
        public AdManager ()
        {
            RuntimeHelper.Init();
            PluginManager.Instance.gameObject.AddComponent<global::EasyMobile.Advertising>();
            global::EasyMobile.Advertising.RewardedAdCompleted += RewardedAdCompletedHandler;
            global::EasyMobile.Advertising.RewardedAdSkipped += RewardedAdSkippedHandler;
        }

        public bool ShowRewardAd(Action<bool> handler)
        {
            this.handler = handler;

            // When no ad is ready the method returns false, and this call does not invoke the
            // stored callback.
            if (global::EasyMobile.Advertising.IsRewardedAdReady())
            {
                global::EasyMobile.Advertising.ShowRewardedAd();
                return true;
            }

            return false;
        }
        
        public bool IsRewarded
        {
            get 
            {
                // Persisted as 1 or 0 under the "reward_20" key; a missing key reads as 0, which
                // gives false.
                return PlayerPrefs.GetInt("reward_20", 0) == 1;
            }

            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt("reward_20", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("reward_20", 0);
                }

                PlayerPrefs.Save();
            }
        }
        
        private void RewardedAdCompletedHandler(global::EasyMobile.RewardedAdNetwork network, global::EasyMobile.AdPlacement location)
        {
            Debug.Log("Rewarded ad has completed. The user should be rewarded now.");

            // The result is delayed by GetPopupDelayTime; the network enum is converted to
            // AdNetwork by its underlying value.
            PluginManager.Instance.StartCoroutine(DelayCoroutine(GetPopupDelayTime((AdNetwork)network), () =>
            {
                if (handler != null)
                {
                    handler(true);
                }	
            }));
        }

        private void RewardedAdSkippedHandler(global::EasyMobile.RewardedAdNetwork network, global::EasyMobile.AdPlacement location)
        {
            Debug.Log("Rewarded ad was skipped. The user should NOT be rewarded.");

            PluginManager.Instance.StartCoroutine(DelayCoroutine(GetPopupDelayTime((AdNetwork)network), () =>
            {
                if (handler != null)
                {
                    handler(false);
                }	
            }));
        }

        private IEnumerator DelayCoroutine(float time, Action action)
        {
            // A negative delay or a null action ends the coroutine without running anything.
            if (time < 0.0f || action == null)
            {
                yield break;                   
            }

            yield return new WaitForSeconds(time);
            action();
        }

        private float GetPopupDelayTime(AdNetwork network)
        {
            // Only iOS players with IronSource wait 0.5 seconds; every other case returns 0.
            if (Application.platform == RuntimePlatform.IPhonePlayer && network == AdNetwork.IronSource)
            {
                return 0.5f;
            }

            return 0.0f;
        }
    }
}
