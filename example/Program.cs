using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Core.Enitites;
using Core.Systems;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Does the engine's part for the game: loads scene 0, steps frames and turns typed commands
    /// into touches and button clicks on the current play area.
    /// </summary>
    public static class Host
    {
        public static void Main()
        {
            Scenes.Register();
            Engine.PrefsPath = Path.Combine(AppContext.BaseDirectory, "player.prefs");
            Engine.LoadScene(0);
            Engine.Run(0.5f);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line);
                try
                {
                    Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                }
            }
        }

        public static void Execute(string[] words)
        {
            Func<int, float> number = i => float.Parse(words[i], CultureInfo.InvariantCulture);
            switch (words[0])
            {
                case "tap":
                    Tap(new Vector2(number(1), number(2)));
                    break;
                case "drag":
                    Drag(new Vector2(number(1), number(2)), new Vector2(number(3), number(4)));
                    break;
                case "wait":
                    Engine.Run(number(1));
                    break;
                case "click":
                    Click(words[1]);
                    break;
                case "look":
                    Look();
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }

        /// <summary>
        /// The active play area that receives touches.
        /// </summary>
        public static InteractiveSystem Area
        {
            get { return UnityEngine.Object.FindObjectsOfType<InteractiveSystem>().First(); }
        }

        public static void Tap(Vector2 point)
        {
            Drag(point, point, 0);
        }

        public static void Drag(Vector2 from, Vector2 to)
        {
            Drag(from, to, 10);
        }

        /// <summary>
        /// A finger on the screen: the world points are turned into screen points through the
        /// camera as it was at the press, so a scrolling view does not move the finger.
        /// </summary>
        static void Drag(Vector2 from, Vector2 to, int moves)
        {
            var area = Area;
            Vector2 start = area.Camera.WorldToScreenPoint(from), end = area.Camera.WorldToScreenPoint(to);
            Pointer(area, start, 0);
            Engine.Step();
            for (int i = 1; i <= moves; i++)
            {
                Pointer(area, Vector2.Lerp(start, end, i / (float)moves), 1);
                Engine.Step();
            }
            if (moves > 0)
                Engine.Run(0.5f);
            Pointer(area, end, 2);
            Engine.Step();
        }

        /// <summary>
        /// Sends a pointer event (0 down, 1 drag, 2 up) at a screen point, as the event system
        /// would.
        /// </summary>
        static void Pointer(InteractiveSystem area, Vector2 screenPoint, int kind)
        {
            var eventData = new PointerEventData(null) { position = screenPoint };
            if (kind == 0)
                ((IPointerDownHandler)area).OnPointerDown(eventData);
            else if (kind == 1)
                ((IDragHandler)area).OnDrag(eventData);
            else
                ((IPointerUpHandler)area).OnPointerUp(eventData);
        }

        /// <summary>
        /// Presses the UI button on the named active object, as a touch on it would: an enabled
        /// button calls the listeners wired to it, a disabled one does nothing.
        /// </summary>
        public static void Click(string name)
        {
            var target = GameObject.Find(name);
            var button = target ? target.GetComponent<Button>() : null;
            if (!button)
                throw new ArgumentException("no active button " + name);
            if (button.enabled)
                button.onClick.Invoke();
            Engine.Step();
        }

        public static void Look()
        {
            var area = Area;
            Console.WriteLine("area " + area.name + ", camera at " + Format(area.Camera.transform.position));
            foreach (var entity in area.GetComponentsInChildren<IEntity>())
            {
                var state = entity.GetType().GetField("currentState");
                var parent = entity.transform.parent;
                Console.WriteLine("  " + entity.name + " (" + entity.GetType().Name + ", id " + entity.id + ") at "
                    + Format(entity.Position) + " in " + (parent ? parent.name : "-")
                    + (state != null ? ", state " + state.GetValue(entity) : ""));
            }
            foreach (var button in UnityEngine.Object.FindObjectsOfType<Button>())
                Console.WriteLine("  button " + button.name + (button.enabled ? "" : " (disabled)"));
            foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
                Console.WriteLine("  text " + text.name + ": " + text.text);
            foreach (var text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>())
                Console.WriteLine("  text " + text.name + ": " + text.text);
        }

        static string Format(Vector3 v)
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", v.x, v.y, v.z);
        }
    }
}
