/*
 * Exercises the menu tiles, the lock on the paid second level, purchases, rewarded ads,
 * localization, the rate-us dialog and the IAP manager, through clicks on named objects and direct
 * calls. Unlock is the first configured product. Locked holds while Host.Area.iInputSystem is an
 * IInputSystemScroll and a LockCanvas object exists. Purchases and ads are driven by the
 * InAppPurchasing and Advertising test hooks, and Engine.Reachability switches the network. The
 * PlayerPrefs keys reward_20, sysString and unlock_all_rooms are read and written to set or check
 * the reward window and ownership across scene loads.
 */
using System;
using BrivaRex;
using BrivaRex.IAP;
using BrivaRex.Localization.CSV;
using Core;
using EasyMobile;
using Example;
using PretendPlay.MonsterHouse;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    public class MenuTests : GameTest
    {
        static IAPProduct Unlock
        {
            get { return EM_Settings.InAppPurchasing.Products[0]; }
        }

        static bool Locked
        {
            get { return Host.Area.iInputSystem is IInputSystemScroll && GameObject.Find("LockCanvas"); }
        }

        [Fact]
        public void TileLoadsItsLevelAndBackReturnsToTheMenu()
        {
            var manager = GameManager.Instance;
            // Tapping (-3,-3) picks the first tile. The loading image shows and the back button
            // hides until the one-second run has loaded Airport.
            Tap(-3, -3);
            Assert.True(manager.loadingImage.activeSelf);
            Assert.False(manager.backButton.activeSelf);
            Engine.Run(1);
            Assert.Equal("Airport", Host.Area.name);
            Assert.False(manager.loadingImage.activeSelf);
            Assert.True(manager.backButton.activeSelf);
            Host.Click("BackButton");
            Engine.Run(1);
            Assert.Equal("Menu", Host.Area.name);
            // The manager must survive the return to the menu as the same instance.
            Assert.Same(manager, GameManager.Instance);
        }

        [Fact]
        public void LockIndicatorHidesWhileRewardedOrWhenOwned()
        {
            // Level2's lock indicator starts shown, and a processed reward hides it once the menu
            // is reloaded. Next, sysString is set to "0" and TimeBG switched off, leaving only the
            // completed purchase to keep it hidden.
            Assert.True(Find<LevelSelect>("Level2").lockIndicator.activeSelf);
            GameManager.Instance.ProcessReward();
            Engine.LoadScene(0);
            Assert.False(Find<LevelSelect>("Level2").lockIndicator.activeSelf);
            PlayerPrefs.SetString("sysString", "0");
            GameManager.Instance.TimeBG.SetActive(false);
            InAppPurchasing.CompletePurchaseForTest(Unlock);
            Engine.LoadScene(0);
            Assert.False(Find<LevelSelect>("Level2").lockIndicator.activeSelf);
        }

        [Fact]
        public void PaidLevelStartsLockedAndTheStoreAnswersUnpaid()
        {
            Enter(2);
            Assert.True(Locked);
            Assert.Equal("Unlock for 20 mins", Find<Text>("RewardBtnText").text);
            // Both commands are expected to throw ArgumentException and to leave the level locked.
            Assert.Throws<ArgumentException>(() => Host.Execute("click GameManager ProcessReward".Split(' ')));
            Assert.Throws<ArgumentException>(() => Host.Execute("click Shirt SetParent WashingMachine".Split(' ')));
            Assert.True(Locked);
            Host.Click("LockButton");
            var popup = Find<IAP>("InAppPurchase(Clone)");
            // The popup must show the price and title, with a background colour taken from its own
            // colors.
            Assert.Equal("$1.99", popup.purchase.text);
            Assert.Equal("Unlock all the rooms of Monster House", popup.title.text);
            Assert.Contains(popup.background.GetComponent<Image>().color, popup.colors);
            // Neither Purchase nor Restore unlocks without a completed store purchase. Close must
            // destroy the popup and leave the lock in place.
            Host.Click("Purchase");
            Assert.True(Locked);
            Host.Click("Restore");
            Assert.True(Locked);
            Host.Click("Close");
            Assert.False(GameObject.Find("InAppPurchase(Clone)"));
            Assert.True(Locked);
        }

        [Fact]
        public void LockButtonExplainsWhenOfflineOrWhenTheStoreIsNotReady()
        {
            // Offline, the lock button must open the error dialog, and its Button0 closes it.
            Engine.Reachability = NetworkReachability.NotReachable;
            Enter(2);
            Host.Click("LockButton");
            Assert.True(Logged("[dialog] Some error occurred / No internet connection found [OK]"));
            Host.Click("Button0");
            Assert.False(GameObject.Find("Dialog"));

            // Restarts without the constructor's Reachability and Scenes.Register steps and loads
            // the menu, then the level, directly. LockButton is then expected to give the "try
            // again" dialog instead of the offline one.
            Engine.Reset();
            Engine.Output = log.Add;
            Engine.LoadScene(0);
            Engine.LoadScene(2);
            Find<PurchaseManager>("PurchaseManager").LockButton();
            Assert.True(Logged("[dialog] Some error occurred / Please try again after some time [OK]"));
        }

        [Fact]
        public void CompletedPurchaseUnlocksAndIsRemembered()
        {
            Enter(2);
            Host.Click("LockButton");
            InAppPurchasing.CompletePurchaseForTest(Unlock);
            // One Step is enough for the purchase to take effect. The lock goes, input becomes the
            // plain IInputSystem, the palette shows and the popup closes. Reloading the level
            // keeps it unlocked.
            Engine.Step();
            Assert.False(Locked);
            Assert.IsType<IInputSystem>(Host.Area.iInputSystem);
            Assert.True(Host.Area.palette.gameObject.activeSelf);
            Assert.False(GameObject.Find("InAppPurchase(Clone)"));
            Engine.LoadScene(2);
            Engine.Run(0.5f);
            Assert.False(Locked);
        }

        [Fact]
        public void RewardAdNeedsTheNetworkAndAReadyAd()
        {
            // Offline, the reward button must show AdNotReadyPanel with the no-internet text in
            // place of LockPanel, and OK swaps them back. Online with no ready ad, it shows the
            // retry text and the level stays locked.
            Engine.Reachability = NetworkReachability.NotReachable;
            Enter(2);
            Host.Click("RewardButton");
            Assert.Equal("No internet connection found", Find<Text>("AdNotReadyText").text);
            Assert.False(GameObject.Find("LockPanel"));
            Host.Click("AdNotReadyOk");
            Assert.False(GameObject.Find("AdNotReadyPanel"));
            Assert.True(GameObject.Find("LockPanel"));
            Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Host.Click("RewardButton");
            Assert.Equal("Please try again after some time", Find<Text>("AdNotReadyText").text);
            Assert.True(Locked);
        }

        [Fact]
        public void FinishedAdUnlocksForTwentyMinutesThenLocksAgain()
        {
            Enter(2);
            // The hooks mark an ad ready and report it watched to the end. After 0.1 seconds the
            // level must be unlocked, TimeBG shown and reward_20 set to 1.
            Advertising.SetRewardedAdReadyForTest(true);
            Host.Click("RewardButton");
            Advertising.FinishRewardedAdForTest(true);
            Engine.Run(0.1f);
            Assert.False(Locked);
            Assert.True(GameManager.Instance.TimeBG.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("reward_20"));
            // sysString holds the reward's end time as DateTime.ToBinary text, expected between
            // 19.9 and 20 minutes ahead.
            var end = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("sysString")));
            Assert.InRange((end - DateTime.Now).TotalMinutes, 19.9, 20);
            Engine.LoadScene(2);
            Engine.Run(0.5f);
            Assert.False(Locked);
            // Moving the end one second into the past and stepping once must relock the level,
            // hide the palette and TimeBG, and reset reward_20 to 0.
            PlayerPrefs.SetString("sysString", DateTime.Now.AddSeconds(-1).ToBinary().ToString());
            Engine.Step();
            Assert.True(Locked);
            Assert.False(Host.Area.palette.gameObject.activeSelf);
            Assert.False(GameManager.Instance.TimeBG.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("reward_20"));
        }

        [Fact]
        public void LocalizationTakesTheLanguageBlockAndLeavesEmptyCellsOut()
        {
            // The header row names the languages, and "1;Text" opens a block called Text. For
            // "german" the German column is used, so "hello" gives "Hallo", while "bye" has an
            // empty German cell and is left out. "French", which has no column, gets the English
            // "Bye", and an empty first header cell still works.
            var lines = new[] { "Key;English;German", "1;Text", "hello;Hello;Hallo", "bye;Bye;" };
            var german = new LocalizationData(lines, "german").data["Text"];
            Assert.Equal("Hallo", german["hello"]);
            Assert.False(german.ContainsKey("bye"));
            Assert.Equal("Bye", new LocalizationData(lines, "French").data["Text"]["bye"]);
            lines[0] = ";English;German";
            Assert.Equal("Hallo", new LocalizationData(lines, "German").data["Text"]["hello"]);
            // A new LocalizationManager reads the replaced text asset. The shared instance answers
            // no_internet from its own data, gives the default for an unknown key and the passed
            // sprite for "ok".
            PluginManager.Instance.Resources.Localization = new TextAsset("Key;English\r\n1;Text\r\nhello;Hello\r\n");
            Assert.Equal("Hello", new LocalizationManager().GetText("hello", "default"));
            var localization = PluginManager.Instance.localization;
            Assert.Equal("No internet connection found", localization.GetText("no_internet", "default"));
            Assert.Equal("default", localization.GetText("missing", "default"));
            var sprite = Sprite.Create(null, new Rect(), Vector2.zero);
            Assert.Same(sprite, localization.GetSprite("ok", sprite));
        }

        [Fact]
        public void RateUsOpensTheStoreOnlyForFourOrFiveStars()
        {
            // Submit with no star chosen keeps the dialog open. Choosing Star3 fills stars up to 3
            // with RatedStar and leaves Star4 hollow. Submitting then opens the store address,
            // logs "rated" and closes the dialog.
            Host.Click("RateButton");
            Assert.Equal("Do you like this game?", Find<TextMeshProUGUI>("Title").text);
            Host.Click("Submit");
            Assert.True(GameObject.Find("RateUs(Clone)"));
            Host.Click("Star3");
            Assert.Equal("RatedStar", Find<Image>("Star3").sprite.name);
            Assert.Equal("HollowStar", Find<Image>("Star4").sprite.name);
            Host.Click("Submit");
            Assert.True(Logged("[url] https://play.google.com/store/apps/details?id=com.example.kidsgame"));
            Assert.Contains("Rate Us answered: rated", log);
            Assert.False(GameObject.Find("RateUs(Clone)"));
            // With two stars, Submit and Feedback must each close the dialog as "not rated", and
            // Background closes it too. Across the whole test, only one address is opened.
            foreach (var answer in new[] { "Submit", "Feedback" })
            {
                Host.Click("RateButton");
                Host.Click("Star2");
                Host.Click(answer);
                Assert.False(GameObject.Find("RateUs(Clone)"));
            }
            Assert.Equal(2, log.FindAll(line => line == "Rate Us answered: not rated").Count);
            Host.Click("RateButton");
            Host.Click("Background");
            Assert.False(GameObject.Find("RateUs(Clone)"));
            Assert.Single(log.FindAll(line => line.StartsWith("[url]")));
        }

        [Fact]
        public void IAPManagerKnowsOwnedProductsAndAnswersAtOnce()
        {
            // With unlock_all_rooms at 1, both the manager's first product and Unlock count as
            // owned. ProcessIAP then calls back with true before returning and opens no popup.
            var iap = PluginManager.Instance.iapManager;
            var product = iap.GetProducts()[0];
            Assert.False(iap.IsPurchased(product));
            Assert.False(iap.IsPurchased(Unlock));
            PlayerPrefs.SetInt("unlock_all_rooms", 1);
            Assert.True(iap.IsPurchased(product) && iap.IsPurchased(Unlock));
            bool? answer = null;
            iap.ProcessIAP(product, owned => answer = owned);
            Assert.True(answer);
            Assert.False(GameObject.Find("InAppPurchase(Clone)"));
        }
    }
}
