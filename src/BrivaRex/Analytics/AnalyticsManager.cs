/*
 * Sends named events to Flurry, which is created and initialized once in the constructor. Every
 * overload returns at once in debug builds. Otherwise it defers both the log line and the send to
 * a coroutine run by the PluginManager instance.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BrivaRex.Analytics.Flurry;

namespace BrivaRex.Analytics
{
    public class AnalyticsManager
    {
        private Flurry.Flurry flurry;

        public AnalyticsManager()
        {
            flurry = new Flurry.Flurry();
            flurry.init();
        }

        public void LogEvent(string eventName)
        {
            if (UnityEngine.Debug.isDebugBuild)
            {
                return;
            }
            
            PluginManager.Instance.RunAsCoroutine(() =>
            {
                PluginManager.Log("Analytics Event : " + eventName);
                flurry.LogEvent(eventName);
            });
        }

        public void LogEvent(string eventName, params string[] parameters)
        {
            if (PluginManager.IsDebugBuild)
            {
                return;
            }
            
            PluginManager.Instance.RunAsCoroutine(() =>
            {
                var dictionary = new Dictionary<string, string>();
                
                // Parameters are read as key, value pairs: ("level", "3", "mode", "hard") gives
                // two entries. An unpaired last item is dropped, and a repeated key makes
                // Dictionary.Add throw inside the coroutine.
                for (int i = 0; i < parameters.Length - 1; i += 2)
                {
                    dictionary.Add(parameters[i], parameters[i + 1]);    
                }
                
                // The log line joins all raw parameters, including a dropped trailing one.
                PluginManager.Log("Analytics Event : " + eventName + ", " + string.Join(", ", parameters));
                flurry.LogEvent(eventName, dictionary);
            });
        }

        public void LogEvent(string eventName, bool isTimed)
        {
            if (UnityEngine.Debug.isDebugBuild)
            {
                return;
            }
            
            PluginManager.Instance.RunAsCoroutine(() =>
            {
                PluginManager.Log("Analytics Event : " + eventName + ", " + isTimed);
                flurry.LogEvent(eventName, isTimed);
            });
        }
    }
}
