// Stand-in for Unity UI, TextMesh Pro, the event system and the scene manager: plain data, nothing drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Canvas : Behaviour { }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // Saved with the button, as the editor saves its listeners: a copy made by Instantiate calls the copied targets.
        [Serializable]
        public class ButtonClickedEvent
        {
            [SerializeField] List<Action> calls = new();
            public void AddListener(Action call) => calls.Add(call);

            public void Invoke()
            {
                foreach (var c in calls.ToArray())
                    c();
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
        public int pointerId { get; set; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    // A load happens at the start of the next Engine.Step: what is not DontDestroyOnLoad goes, the registered builder runs.
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.LoadLater(sceneBuildIndex);
    }
}
