/*
 * Shows the plugin dialogs. showDialog builds a new root object with a Canvas, a Dialog holding
 * the callback, title and message labels and one button per entry, each calling Dialog.Press with
 * its index. ShowRateUs instead copies the prebuilt RateUs view from PluginManager's resources,
 * activates the copy and fills its texts from localization, with English fallbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BrivaRex.UI
{
    /// <summary>
    /// Opens the plugin dialogs; each is logged as it opens.
    /// </summary>
    public class UIManager
    {
        public void showDialog(string title, string message, string[] buttons, Action<int> callback)
        {
            // string.Join needs a non-null buttons array; a null one throws before anything is
            // created.
            Debug.Log("[dialog] " + title + " / " + message + " [" + string.Join("|", buttons) + "]");
            var go = new GameObject("Dialog");
            go.AddComponent<Canvas>();
            var dialog = go.AddComponent<Dialog>();
            dialog.callback = callback;
            Label(go.transform, "Title", title);
            Label(go.transform, "Message", message);
            for (int i = 0; i < buttons.Length; i++)
            {
                // Copied per iteration: with two buttons the lambdas press 0 and 1, where the
                // shared i would give 2 to both.
                int index = i;
                Label(go.transform, "Button" + i, buttons[i]).gameObject.AddComponent<Button>().onClick.AddListener(() => dialog.Press(index));
            }
        }

        public void ShowRateUs(Action<bool> handler)
        {
            var localization = PluginManager.Instance.localization;
            // Instantiate copies the inactive template, so the copy starts inactive too.
            var view = UnityEngine.Object.Instantiate(PluginManager.Instance.Resources.RateUs);
            // Active first, so the button texts are found among its children.
            view.gameObject.SetActive(true);
            view.SetButtonText(
                localization.GetText("rate_title", "Do you like this game?"),
                localization.GetText("rate_tap", "Tap a star to rate it"),
                localization.GetText("rate_feedback", "Feedback"),
                localization.GetText("rate_submit", "Submit"),
                handler);
            Debug.Log("[dialog] Rate Us");
        }

        private static Text Label(Transform parent, string name, string text)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            var label = go.AddComponent<Text>();
            label.text = text;
            return label;
        }
    }
}
