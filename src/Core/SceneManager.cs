/*
 * Keeps one static instance that switches between several interactive systems, so only the current
 * one is active in the scene. Awake deactivates every system and activates the first through
 * SetScene. SetScene is static and works through that instance, so it needs Awake to have run.
 * Each switch closes a showing palette, hands the palette to the new system and clears the static
 * sound flag for half a second. A frames-per-second label is drawn from a string that a measuring
 * coroutine fills.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core.Systems;
using UnityEngine.UI;

namespace Core
{
    public class SceneManager : MonoBehaviour
    {
        public AudioClip backgroundMusic;

        /// <summary>
        /// Static flag that DisableSound clears for a short time after each scene switch.
        /// </summary>
        static public bool soundEnabled = true;

        private static SceneManager instance;

        public InteractiveSystem[] iSystems;
        public InteractiveSystem currentISystem;

        private int FramesPerSec;
        private float frequency = 1.0f;
        private string fps;
        private GUIStyle guiStyle = new GUIStyle();
        private Enitites.IEPalette palette;

        void Awake()
        {
            // Must be set before the SetScene call below, which works through instance; iSystems
            // must hold at least one element.
            instance = this;
            Application.targetFrameRate = 60;
            guiStyle.fontSize = 35;
            palette = GetComponentInChildren<Enitites.IEPalette>();
            foreach (var item in iSystems)
                item.gameObject.SetActive(false);
            SetScene(iSystems[0]);
            if(GameManager.Instance)
                GameManager.Instance.audioSource.volume = 0.0f;
        }

        void Start()
        {
            // Here SetScene returns at once when the first system is still the current one,
            // because of its equality check.
            SetScene(iSystems[0]);
            if(GameManager.Instance)
                GameManager.Instance.ShowBackButton(true);
            // The music source is added to this object at runtime and loops until the object goes
            // away.
            if (backgroundMusic)
            {
                var bgSource = gameObject.AddComponent<AudioSource>();
                bgSource.clip = backgroundMusic;
                bgSource.loop = true;
                bgSource.Play();
            }

        }

        public static void SetScene(InteractiveSystem iSystem)
        {
            // Switching to the system that is already current does nothing, so the sound flag is
            // not cleared again.
            if (instance.currentISystem == iSystem)
                return;

            // hide the palette if it is showing
            if (instance.palette && instance.palette.GetISystem() && instance.palette.isShowing)
                instance.palette.TogglePalette(false);

            if (instance.currentISystem)
                instance.currentISystem.gameObject.SetActive(false);

            // Started on the manager, not on the system being deactivated, so it keeps running
            // after the switch.
            instance.StartCoroutine(instance.DisableSound(0.5f));
            instance.currentISystem = iSystem;
            instance.currentISystem.gameObject.SetActive(true);
            // update palette
            if (instance.palette)
                instance.palette.SwitchISystem(instance.currentISystem);
        }

        IEnumerator FPS()
        {
            while (true)
            {
                // Frames are counted over one wait of frequency seconds and divided by the real
                // time that passed; for example, 30 frames in 0.5 s gives 60.
                var lastFrameCount = Time.frameCount;
                var lastTime = Time.realtimeSinceStartup;

                yield return new WaitForSeconds(frequency);

                var timeSpan = Time.realtimeSinceStartup - lastTime;
                var frameCount = Time.frameCount - lastFrameCount;

                fps = string.Format("FPS: {0}", Mathf.RoundToInt(frameCount / timeSpan));
            }
        }

        private void OnGUI()
        {
            GUI.Label(new Rect(Screen.width * 0.05f, Screen.height * 0.05f, 150, 20), fps, guiStyle);
        }
        
        /// <summary>
        /// The countdown uses the per-frame delta, so with 0.5 s at 60 frames per second the flag
        /// stays false for about 30 frames.
        /// </summary>
        IEnumerator DisableSound(float seconds)
        {
            soundEnabled = false;
            while (seconds > 0)
            {
                seconds -= Time.deltaTime;
                yield return null;
            }
            soundEnabled = true;
        }
    }
}
