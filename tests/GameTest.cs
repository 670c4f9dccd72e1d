using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts the game afresh at the menu of the example's scenes, with the network up,
    /// and ends with no exception logged by the engine.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly List<string> log = new List<string>();

        protected GameTest()
        {
            Engine.Reset();
            Engine.Output = log.Add;
            Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Scenes.Register();
            Engine.LoadScene(0);
            Engine.Run(0.5f);
        }

        public void Dispose()
        {
            Assert.Empty(Engine.Errors);
        }

        /// <summary>
        /// Taps the menu tile of a level, as the child would.
        /// </summary>
        protected static void Enter(int level)
        {
            Host.Tap(new Vector2(level == 1 ? -3 : 3, -3));
            Engine.Run(1);
        }

        protected static void EnterKitchen()
        {
            Enter(1);
            Host.Click("DoorToKitchen");
        }

        protected static T Find<T>(string name)
        {
            return GameObject.Find(name).GetComponent<T>();
        }

        protected bool Logged(string text)
        {
            return log.Any(line => line.Contains(text));
        }

        protected static void Drag(float x1, float y1, float x2, float y2)
        {
            Host.Drag(new Vector2(x1, y1), new Vector2(x2, y2));
        }

        protected static void Tap(float x, float y)
        {
            Host.Tap(new Vector2(x, y));
        }
    }
}
