/*
 * Builds the in-app purchase and rate-us views in code and keeps them, with the localization text,
 * as the assets the plugins read. The constructor loads the Localization TextAsset and builds each
 * view under the given parent. View makes an inactive root holding a Canvas and the view
 * component, Child and Child<T> add named children, and Set fills private fields by reflection.
 * Buttons are wired to the view's own handler methods as they are made.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BrivaRex.UI.Feedback;

namespace BrivaRex
{
    /// <summary>
    /// The assets the plugins use. The views are built in code, inactive, under the plugin
    /// manager; whoever shows one instantiates a copy and activates it.
    /// </summary>
    public class PluginResources
    {
        public TextAsset Localization;
        public IAP.IAP InAppPurchase;
        public RateUs RateUs;

        public PluginResources(Transform parent)
        {
            // Resources.Load returns null when no TextAsset of that name exists, leaving
            // Localization null.
            Localization = UnityEngine.Resources.Load<TextAsset>("Localization");
            InAppPurchase = BuildInAppPurchase(parent);
            RateUs = BuildRateUs(parent);
        }

        private static IAP.IAP BuildInAppPurchase(Transform parent)
        {
            var view = View<IAP.IAP>(parent, "InAppPurchase");
            var root = view.transform;
            view.background = Child<Image>(root, "Background").gameObject;
            view.info = Child(root, "Info");
            view.title = Child<Text>(root, "Title");
            view.description = Child<Text>(root, "Description");
            view.purchase = Child<Text>(root, "Purchase");
            // The button is added to the Purchase label's own object, so the text itself is the
            // pressable area.
            view.purchase.gameObject.AddComponent<Button>().onClick.AddListener(view.Purchase);
            var restore = Child<Button>(root, "Restore");
            restore.onClick.AddListener(view.Restore);
            view.restore = restore.gameObject;
            // Close is wired to its handler but not stored on the view.
            Child<Button>(root, "Close").onClick.AddListener(view.CloseButtonPressed);
            view.loading = Child(root, "Loading");
            // The loading child starts hidden inside the already inactive view.
            view.loading.SetActive(false);
            view.colors = new[]
            {
                new Color(1f, 0.8f, 0.4f),
                new Color(0.55f, 0.8f, 1f),
                new Color(0.7f, 0.9f, 0.5f),
                new Color(1f, 0.65f, 0.75f)
            };
            return view;
        }

        private static RateUs BuildRateUs(Transform parent)
        {
            var view = View<RateUs>(parent, "RateUs");
            var root = view.transform;
            Child<Button>(root, "Background").onClick.AddListener(view.Background);
            var hollow = Placeholder("HollowStar");
            // Five stars, Star0 to Star4, all starting with the hollow sprite.
            var stars = new Image[5];
            for (int i = 0; i < stars.Length; i++)
            {
                // The copy is needed: the for loop has one i shared by every lambda, so without it
                // each star would call Star(5) once the loop ends.
                int index = i;
                stars[i] = Child<Image>(root, "Star" + i);
                stars[i].sprite = hollow;
                stars[i].gameObject.AddComponent<Button>().onClick.AddListener(() => view.Star(index));
            }

            Set(view, "stars", stars);
            Set(view, "hollowStar", hollow);
            // Both star sprites are 1 by 1 placeholders handed to the view's private hollowStar
            // and ratedStar fields.
            Set(view, "ratedStar", Placeholder("RatedStar"));
            Set(view, "title", Child<TextMeshProUGUI>(root, "Title"));
            Set(view, "tapText", Child<TextMeshProUGUI>(root, "TapText"));
            Set(view, "feedback", RateButton(root, "Feedback", view.Feedback));
            Set(view, "submit", RateButton(root, "Submit", view.Submit));
            return view;
        }

        // Greyed out until a star is given: RateUs.Star enables them and colours the text.
        private static Button RateButton(Transform parent, string name, System.Action handler)
        {
            var button = Child<Button>(parent, name);
            button.onClick.AddListener(handler);
            button.enabled = false;
            Child<TextMeshProUGUI>(button.transform, "Text").color = Color.gray;
            return button;
        }

        private static Sprite Placeholder(string name)
        {
            // A new 1 by 1 texture, the whole texture as the rect and a centred pivot.
            var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        // The root is made inactive before its components are added, so nothing wakes in it.
        private static T View<T>(Transform parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(parent);
            go.AddComponent<Canvas>();
            return go.AddComponent<T>();
        }

        private static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            return go;
        }

        private static T Child<T>(Transform parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }

        // Fills a private serialized field, as the inspector would.
        private static void Set(object target, string field, object value)
        {
            // GetField returns null when no private instance field has that name, and the call
            // then throws a NullReferenceException, so a mismatched field name fails while the
            // resources are built.
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }
    }
}
