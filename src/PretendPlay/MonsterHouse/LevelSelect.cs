/*
 * A menu object that loads the scene at sceneIndex when tapped, and ignores pointer down, up and
 * drag. Loading runs as a coroutine on the GameManager instance. It shows the loading image and
 * hides the back button until the async load finishes, and records the scene index in the
 * manager's history. On init it shows the back button, hides the loading image and sets the
 * background volume to 1. It hides the lock indicator if the first offline product is purchased or
 * the manager's TimeBG object is active in the hierarchy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core;
using Core.Enitites;
using UnityEngine.SceneManagement;
using EasyMobile;
using BrivaRex.IAP;
using BrivaRex;

namespace PretendPlay.MonsterHouse
{
    public class LevelSelect : IOSimple
    {
        public int sceneIndex = 0;
        public GameObject loadingText,lockIndicator;

        public override void Init()
        {
            base.Init();
            
            if (GameManager.Instance)
            {
                GameManager.Instance.ShowBackButton(true);
                GameManager.Instance.ShowLoadingImage(false);
                SetBGVolume(1);
            }

            if(lockIndicator)
            {
                IAPManager iapCont = PluginManager.Instance.iapManager;
                // Only the first product returned by GetProductsOffline is checked for purchase.
                IAPProduct Paid = iapCont.GetProductsOffline()[0];
                if (iapCont.IsPurchased(Paid))
                {
                    lockIndicator.gameObject.SetActive(false);
                    return;
                }

                // If neither condition holds, the indicator keeps whatever active state it had in
                // the scene.
                if (GameManager.Instance.TimeBG && GameManager.Instance.TimeBG.activeInHierarchy)
                {
                    lockIndicator.SetActive(false);
                    return;
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Hides the loading text and the manager's loading image as soon as this object wakes.
            if (loadingText)
                loadingText.SetActive(false);
            GameManager.Instance.ShowLoadingImage(false);
        }

        public void GoToSpecifiedScene(int sceneIndex)
        {
            // Runs on the GameManager instance rather than on this object, because a single-mode
            // scene load destroys this object and would stop its coroutines. The parameter, not
            // the sceneIndex field, chooses the scene.
            GameManager.Instance.StartCoroutine(LoadNextScreenAsynchronously(sceneIndex));

        }

        /// <summary>
        /// The pointer down, up and drag overrides return null and skip the base handling, leaving
        /// OnTap as the only response.
        /// </summary>
        public override IObject OnPointerDown(Vector2 worldPoint, int pointerId)
        {
            return null;
        }

        public override IObject OnPointerUp(Vector2 worldPoint, int pointerId)
        {
            return null;
        }

        public override IObject OnPointerDrag(Vector2 worldPoint, int pointerId)
        {
            return null;
        }

        public override bool OnTap(Vector2 worldPos, int pointerId)
        {
            print("levelSelect Ontap");
            GoToSpecifiedScene(sceneIndex);
            return true;
        }

        IEnumerator LoadNextScreenAsynchronously(int screenNo)
        {
            GameManager.Instance.ShowLoadingImage(true);
            GameManager.Instance.ShowBackButton(false);

            // The short wait lets at least one frame render with the loading image shown before
            // loading begins.
            yield return new WaitForSeconds(0.03f);

            AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(screenNo);
            // The history entry is added as soon as loading starts, not when it completes.
            GameManager.Instance.AddHistory(screenNo);

            // Polls once per frame until the load is done, then restores the back button and hides
            // the loading image.
            while(!async.isDone)
            {
                yield return null;
            }

            GameManager.Instance.ShowLoadingImage(false);
            GameManager.Instance.ShowBackButton(true);

        }

        IEnumerator LoadingScene1()
        {
            yield return new WaitForSeconds(0.2f);
            GoToSpecifiedScene(sceneIndex);
        }

        private void SetBGVolume(int volume)
        {
            // AudioSource volume ranges from 0 to 1, so the 1 passed from Init means full volume.
            GameManager.Instance.audioSource.volume = volume;
        }


    }

}
