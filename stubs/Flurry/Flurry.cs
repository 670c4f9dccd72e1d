// Stand-in for the Flurry analytics client: prints each event it is handed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BrivaRex.Analytics.Flurry
{
    public class Flurry
    {
        public void init() { }
        /// <summary>
        /// Sends nothing to Flurry's service, unlike the library's client.
        /// </summary>
        public void LogEvent(string eventName) => Engine.Print("[flurry] " + eventName);
        public void LogEvent(string eventName, Dictionary<string, string> parameters) =>
            Engine.Print("[flurry] " + eventName + string.Concat(parameters.Select(p => " " + p.Key + "=" + p.Value)));
        public void LogEvent(string eventName, bool isTimed) => Engine.Print("[flurry] " + eventName + (isTimed ? " true" : " false"));
    }
}
