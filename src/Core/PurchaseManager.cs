/*
 * Locks interaction until the user buys the first store product or watches a rewarded ad. In the
 * locked state the canvas is shown and iSystem uses IInputSystemScroll. Unlocking installs
 * IInputSystem, shows the palette and hides the canvas. Start sets the localized texts and
 * installs the locked input, then unlocks if the first offline product is owned or if the time
 * stored under "sysString" is still in the future. LockButton and RewardAd unlock on success, and
 * GameManager's timeOver event locks again.
 */
using UnityEngine;

using Core.Systems;
using UnityEngine.UI;
using System;
using BrivaRex.IAP;
using BrivaRex;
using BrivaRex.Localization.CSV;

namespace Core
{
    public class PurchaseManager : MonoBehaviour
    {
        public InteractiveSystem iSystem;
        Canvas canvas;
        public Text Reward_desc;
        public Text Reward_btn;
        public Text AdNotReady;
        public Text AdNotReady_ok;
        public GameObject AdNotReadyPanel;
        public GameObject lockPanel;

        void Start()
        {
            // GetComponentInChildren also checks this object itself, so the canvas found can be on
            // this GameObject.
            canvas = GetComponentInChildren<Canvas>();
            Reward_desc.text = PluginManager.Instance.localization.GetText("unlock_ad", "Unlock the app by watching an Ad");
            Reward_btn.text = PluginManager.Instance.localization.GetText("unlock_time", "Unlock for 20 mins");
            AdNotReady.text = PluginManager.Instance.localization.GetText("try_after_some_time", "Please try again after some time");
            AdNotReady_ok.text = PluginManager.Instance.localization.GetText("ok", "OK");

            // Scroll input is installed before the unlock checks, so it stays in place when
            // neither check passes.
            iSystem.iInputSystem = new IInputSystemScroll(iSystem);
            if (iSystem.palette)
                iSystem.palette.gameObject.SetActive(true);
            if (CheckIfPurchased())
                return;
            CheckIfRewarded();
        }

        /// <summary>
        /// The timeOver handler is attached only while this component is enabled, and OnDisable
        /// removes it again.
        /// </summary>
        void OnEnable() => GameManager.Instance.timeOver += TimeOver;

        void OnDisable() => GameManager.Instance.timeOver -= TimeOver;

        public bool CheckIfPurchased()
        {
            IAPManager iAP = PluginManager.Instance.iapManager;
            EasyMobile.IAPProduct[] iAPInfoList = iAP.GetProductsOffline();
            // With no offline products the app stays locked; only the first product in the list is
            // checked.
            if (iAPInfoList.Length == 0) return false; ;
            {
                if (iAP.IsPurchased(iAPInfoList[0]))
                {
                    iSystem.iInputSystem = new IInputSystem(iSystem);
                    iSystem.palette.gameObject.SetActive(true);
                    canvas.gameObject.SetActive(false);
                    return true;
                }
            }
            return false;
        }

        void CheckIfRewarded()
        {
            // "sysString" holds a DateTime in ToBinary form. While that time lies ahead of now,
            // the lock is lifted. For example, a stored time of 10:20 checked at 10:05 leaves 15
            // minutes, which is greater than zero, so the app unlocks.
            if ((DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("sysString"))) - DateTime.Now) > TimeSpan.Zero)
            {
                canvas.gameObject.SetActive(false);
                iSystem.iInputSystem = new IInputSystem(iSystem);
                iSystem.palette.gameObject.SetActive(true);
            }
        }

        bool IsInternetOn()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Checks in order: network, then store readiness. Each failure shows a localized dialog
        /// and stops. Otherwise it buys the first product, or unlocks straight away if that product
        /// is already owned.
        /// </summary>
        public void LockButton()
        {
            LocalizationManager localizationManager = PluginManager.Instance.localization;
            if (!IsInternetOn())
            {

                PluginManager.Instance.ui.showDialog(localizationManager.GetText("some_error_occurred","Some error occurred"),localizationManager.GetText("no_internet","No internet connection found"), new string[1] { localizationManager.GetText("ok", "OK") }, null);
                return;
            }

            IAPManager iAP = PluginManager.Instance.iapManager;
            if (!iAP.IsReady)
            {
                PluginManager.Instance.ui.showDialog(localizationManager.GetText("some_error_occurred", "Some error occurred"), localizationManager.GetText("try_after_some_time", "Please try again after some time"), new string[1] { localizationManager.GetText("ok", "OK") }, null);
                return;
            }
            IAPProductInfo[] iAPInfoList = iAP.GetProducts();
            if (iAPInfoList.Length == 0) return;
            {
                if (!iAP.IsPurchased(iAPInfoList[0]))
                {
                    // The purchase result arrives through the callback, and the unlock happens
                    // there only when status is true; the method itself returns at once.
                    iAP.ProcessIAP(iAPInfoList[0], delegate (bool status)
                    {
                        if (status)
                        {
                            iSystem.iInputSystem = new IInputSystem(iSystem);
                            iSystem.palette.gameObject.SetActive(true);
                            canvas.gameObject.SetActive(false);
                        }
                    });
                    return;
                }
                else
                {
                    iSystem.iInputSystem = new IInputSystem(iSystem);
                    iSystem.palette.gameObject.SetActive(true);
                    canvas.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Returns to the locked state: the canvas is shown, scroll input is restored and the
        /// palette is hidden.
        /// </summary>
        public void TimeOver()
        {
            canvas.gameObject.SetActive(true);
            iSystem.iInputSystem = new IInputSystemScroll(iSystem);
            iSystem.palette.gameObject.SetActive(false);
        }

        public void RewardAd()
        {
            // With no connection, the message panel shows the no-internet text in place of the
            // lock panel, and no ad is requested.
            if(!IsInternetOn())
            {
                AdNotReady.text = PluginManager.Instance.localization.GetText("no_internet", "No internet connection found");
                AdNotReady_ok.text = PluginManager.Instance.localization.GetText("ok", "OK");
                AdNotReadyPanel.SetActive(true);
                lockPanel.SetActive(false);
                return;
            }

            // A false return means no ad was shown, so the message panel replaces the lock panel.
            // A true status in the callback runs GameManager.ProcessReward before unlocking.
            if (!PluginManager.Instance.adManager.ShowRewardAd(delegate (bool status)
            {
                if (status)
                {
                    GameManager.Instance.ProcessReward();

                    iSystem.iInputSystem = new IInputSystem(iSystem);
                    iSystem.palette.gameObject.SetActive(true);
                    canvas.gameObject.SetActive(false);
                }
            }))
            {
                AdNotReadyPanel.SetActive(true);
                lockPanel.SetActive(false);
            }
        }
        /// <summary>
        /// Undoes the panel swap from RewardAd: it restores the try-later text, shows the lock
        /// panel again and hides the message panel.
        /// </summary>
        public void AdNotFound()
        {
            AdNotReady.text = PluginManager.Instance.localization.GetText("try_after_some_time", "Please try again after some time");
            AdNotReady_ok.text = PluginManager.Instance.localization.GetText("ok", "OK");
            lockPanel.SetActive(true);
            AdNotReadyPanel.SetActive(false);
        }
    }
}
