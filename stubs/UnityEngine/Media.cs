// Stand-in for the Unity engine's media: sounds and animations are printed, GUI and gizmos draw nothing.
using System;
using System.Globalization;

namespace UnityEngine;

public class Sprite : Object
{
    /// <summary>
    /// Ignores all three arguments, whereas Unity's builds a sprite from that texture region and
    /// pivot.
    /// </summary>
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
}

public class Texture2D : Object
{
    public Texture2D(int width, int height) { }
}

public class Font : Object { }

public class AudioClip : Object
{
    AudioClip() { }
    public float length { get; private set; }

    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
        new AudioClip { name = name, length = lengthSamples / (float)frequency };
}

public class AudioListener : Behaviour { }

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float volume = 1f;
    public bool loop, playOnAwake = true;

    internal override void Awoken()
    {
        if (playOnAwake)
            Play();
    }

    public void Play()
    {
        if (!clip)
            return;
        Engine.Print("[sound] " + name + " plays " + clip.name + (loop ? " (loop)" : ""));
    }


    public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
    {
        if (clip)
            Engine.Print("[sound] " + clip.name + " at volume " + volumeScale.ToString(CultureInfo.InvariantCulture));
    }
}

public class AnimationClip : Object
{
    public float length { get; set; }
}

public struct AnimatorClipInfo
{
    public AnimationClip clip { get; internal set; }
}

// The host sets clips, as a controller asset would hold them; Play makes the clip of that name current.
public class Animator : Behaviour
{
    public AnimationClip[] clips = new AnimationClip[0];
    AnimationClip current;

    public void Play(string stateName)
    {
        Engine.Print("[anim] " + name + " plays " + stateName);
        current = Array.Find(clips, c => c && c.name == stateName) ?? current;
    }

    public void SetTrigger(string name) => Engine.Print("[anim] " + this.name + " trigger " + name);

    /// <summary>
    /// Ignores layerIndex, which Unity uses to pick the layer whose state's clips are reported.
    /// </summary>
    public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
    {
        var c = current ?? (clips.Length > 0 ? clips[0] : null);
        return c is null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = c } };
    }
}

public class GUIStyle
{
    public int fontSize;
}

public static class GUI
{
    public static void Label(Rect position, string text, GUIStyle style) { }
}

public static class Gizmos
{
    public static Color color { get; set; }
    public static void DrawLine(Vector3 from, Vector3 to) { }
}
