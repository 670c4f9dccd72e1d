using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrivaRex;

namespace Core
{
    /// <summary>
    /// Lives in the menu scene (0) and is kept across scenes: the menu music, the back button and
    /// its scene history, the loading image and the 20-minute reward window.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        // The reward's end time, a DateTime in binary form as text.
        private const string RewardKey = "sysString";

        public static GameManager Instance { get; private set; }

        public AudioSource audioSource;
        public GameObject TimeBG;
        public GameObject backButton;
        public GameObject loadingImage;

        public event Action timeOver;

        private readonly List<int> history = new List<int>();

        void Awake()
        {
            // The menu scene is built again on each return to it; the first manager stays.
            if (Instance && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
            history.Add(0);
            if (!long.TryParse(PlayerPrefs.GetString(RewardKey, ""), out _))
            {
                PlayerPrefs.SetString(RewardKey, DateTime.MinValue.ToBinary().ToString());
                PlayerPrefs.Save();
            }

            SetActive(TimeBG, RewardEnd() > DateTime.Now);
        }

        void Update()
        {
            var ads = PluginManager.Instance.adManager;
            if (!ads.IsRewarded || RewardEnd() > DateTime.Now)
                return;

            ads.IsRewarded = false;
            SetActive(TimeBG, false);
            timeOver?.Invoke();
        }

        public void ShowBackButton(bool show)
        {
            SetActive(backButton, show);
        }

        public void ShowLoadingImage(bool show)
        {
            SetActive(loadingImage, show);
        }

        /// <summary>
        /// A scene already in the history cuts it back to that scene, so Back never loops.
        /// </summary>
        public void AddHistory(int sceneIndex)
        {
            int at = history.IndexOf(sceneIndex);
            if (at < 0)
                history.Add(sceneIndex);
            else
                history.RemoveRange(at + 1, history.Count - at - 1);
        }

        public void Back()
        {
            if (history.Count < 2)
                return;

            history.RemoveAt(history.Count - 1);
            StartCoroutine(Load(history[history.Count - 1]));
        }

        public void ProcessReward()
        {
            PlayerPrefs.SetString(RewardKey, (DateTime.Now + TimeSpan.FromMinutes(20)).ToBinary().ToString());
            PlayerPrefs.Save();
            PluginManager.Instance.adManager.IsRewarded = true;
            SetActive(TimeBG, true);
        }

        public void RateUs()
        {
            PluginManager.Instance.ui.ShowRateUs(rated => Debug.Log("Rate Us answered: " + (rated ? "rated" : "not rated")));
        }

        private IEnumerator Load(int sceneIndex)
        {
            ShowLoadingImage(true);
            AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneIndex);
            while (!async.isDone)
                yield return null;

            ShowLoadingImage(false);
        }

        private static DateTime RewardEnd()
        {
            long stored;
            return long.TryParse(PlayerPrefs.GetString(RewardKey, ""), out stored) ? DateTime.FromBinary(stored) : DateTime.MinValue;
        }

        private static void SetActive(GameObject target, bool active)
        {
            if (target)
                target.SetActive(active);
        }
    }
}
