using BrivaRex;

namespace Core
{
    /// <summary>
    /// Hands game events to the plugin layer.
    /// </summary>
    public static class Stub
    {
        public static void LogEvent(string eventName, params string[] parameters)
        {
            PluginManager.Instance.analytics.LogEvent(eventName, parameters);
        }
    }
}
