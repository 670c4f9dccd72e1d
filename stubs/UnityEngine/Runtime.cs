// Stand-in for the Unity engine's runtime services: Time, Debug, Screen, Application, PlayerPrefs, Resources, attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace UnityEngine;

public static class Time
{
    static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
    public static float deltaTime { get; internal set; } = 1f / 60f;
    public static float time => (float)Engine.now;
    public static int frameCount { get; internal set; }
    public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
}

public static class Debug
{
    /// <summary>
    /// Always false here, while Unity gives true in the editor and in development builds, so code
    /// behind this check never runs under the stub.
    /// </summary>
    public static bool isDebugBuild => false;
    static string S(object o) => o == null ? "Null" : string.Format(CultureInfo.InvariantCulture, "{0}", o);
    public static void Log(object message) => Engine.Print(S(message));
    public static void LogError(object message) => Engine.Print("[error] " + S(message));
    public static void LogException(Exception exception) => Engine.Print("[exception] " + exception);
}

public static class Screen
{
    /// <summary>
    /// The screen is a fixed 1920 by 1080 here, unlike Unity, which reports the actual window or
    /// display size.
    /// </summary>
    public static int width => 1920;
    public static int height => 1080;
}

public enum RuntimePlatform { IPhonePlayer = 8, LinuxPlayer = 13 }

public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

public enum SystemLanguage
{
    Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
    Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
    Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
    Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
}

public static class Application
{
    /// <summary>
    /// Always LinuxPlayer here, whatever machine the code runs on.
    /// </summary>
    public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    public static int targetFrameRate { get; set; } = -1;
    /// <summary>
    /// Only prints the address to the engine output, where Unity would open it in the browser or
    /// store.
    /// </summary>
    public static void OpenURL(string url) => Engine.Print("[url] " + url);

    // The English name of the current UI culture's language; the invariant culture counts as English.
    public static SystemLanguage systemLanguage
    {
        get
        {
            var c = CultureInfo.CurrentUICulture;
            while (!c.IsNeutralCulture && c.Name.Length > 0)
                c = c.Parent;
            if (c.Name.Length == 0)
                return SystemLanguage.English;
            return Enum.TryParse(c.EnglishName, out SystemLanguage l) && Enum.IsDefined(l) ? l : SystemLanguage.Unknown;
        }
    }

    // NotReachable when no network interface but loopback is up.
    public static NetworkReachability internetReachability
    {
        get
        {
            try
            {
                return Engine.Reachability ?? (NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
                    && n.NetworkInterfaceType != NetworkInterfaceType.Loopback) ? NetworkReachability.ReachableViaLocalAreaNetwork : 0);
            }
            catch (NetworkInformationException)
            {
                return 0;
            }
        }
    }
}

// Kept in memory; Save writes Engine.PrefsPath (lines of "i|s key value", both escaped) when set.
public static class PlayerPrefs
{
    internal static readonly Dictionary<string, object> prefs = new();
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    public static void SetInt(string key, int value) => prefs[key] = value;
    public static void SetString(string key, string value) => prefs[key] = value ?? "";

    public static void Save()
    {
        if (Engine.PrefsPath != null)
            File.WriteAllLines(Engine.PrefsPath, prefs.Select(p => (p.Value is int ? "i " : "s ")
                + Uri.EscapeDataString(p.Key) + " " + Uri.EscapeDataString(Convert.ToString(p.Value, Inv))));
    }

    internal static void Read(string path)
    {
        prefs.Clear();
        foreach (var line in File.ReadAllLines(path))
        {
            var p = line.Split(' ');
            if (p.Length != 3)
                continue;
            var v = Uri.UnescapeDataString(p[2]);
            prefs[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, Inv) : v;
        }
    }
}

public class TextAsset : Object
{
    public TextAsset(string text) => this.text = text;
    public string text { get; }
}

// Files under <app>/Resources, found by their path without extension; only text assets load.
public static class Resources
{
    internal static readonly Dictionary<string, Object> cache = new();

    public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    public static Object Load(string path) => Load(path, typeof(Object));

    public static Object Load(string path, Type systemTypeInstance)
    {
        // Any type other than TextAsset or Object gives null in this stub, unlike Unity, which
        // also loads prefabs, sprites and other assets.
        if (systemTypeInstance != typeof(TextAsset) && systemTypeInstance != typeof(Object))
            return null;
        if (cache.TryGetValue(path, out var a))
            return a;
        var root = Path.Combine(AppContext.BaseDirectory, "Resources");
        if (!Directory.Exists(root))
            return null;
        foreach (var f in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories))
            if (string.Equals(Path.ChangeExtension(Path.GetRelativePath(root, f), null).Replace('\\', '/'), path, StringComparison.OrdinalIgnoreCase))
                return cache[path] = new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) };
        return null;
    }
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute { }

public sealed class HideInInspector : Attribute { }

[AttributeUsage(AttributeTargets.Field)]
public abstract class PropertyAttribute : Attribute { }

public class HeaderAttribute : PropertyAttribute
{
    /// <summary>
    /// The text is dropped here, while Unity's HeaderAttribute keeps it in its header field.
    /// </summary>
    public HeaderAttribute(string header) { }
}

public sealed class RangeAttribute : PropertyAttribute
{
    public RangeAttribute(float min, float max) { }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
    internal readonly Type type;
    public RequireComponent(Type requiredComponent) => type = requiredComponent;
}
