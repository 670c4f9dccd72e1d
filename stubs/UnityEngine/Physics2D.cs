// Stand-in for the Unity engine's 2D physics queries, cameras and renderers: axis-aligned boxes, no simulation.
using System;
using System.Linq;

namespace UnityEngine;

public class Collider2D : Behaviour
{
    public Vector2 offset;
    internal virtual Vector3 Size(Vector3 scale) => Vector3.zero;
    internal static Vector3 Scaled(Vector2 size, Vector3 s) => new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f);

    // Axis-aligned: the transform's world position plus the scaled offset; rotation is ignored.
    public Bounds bounds
    {
        get
        {
            Vector3 s = transform.lossyScale, p = transform.position;
            return new Bounds(new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z), Size(s));
        }
    }

    public bool OverlapPoint(Vector2 point)
    {
        var b = bounds;
        return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
    }
}

public class BoxCollider2D : Collider2D
{
    public Vector2 size = Vector2.one;
    internal override Vector3 Size(Vector3 s) => Scaled(size, s);
}

public class CircleCollider2D : Collider2D
{
    public float radius = 0.5f;
    internal override Vector3 Size(Vector3 s) => new Vector3(1f, 1f, 0f) * (2f * radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
}

public struct RaycastHit2D
{
    public Collider2D collider;
    public Transform transform => collider ? collider.transform : null;
}

public struct LayerMask
{
    public static int GetMask(params string[] layerNames) =>
        layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);

    // "Layer_9" is layer 9.
    public static int NameToLayer(string layerName) =>
        layerName != null && layerName.StartsWith("Layer_") && int.TryParse(layerName.Substring(6), out var n) && n >= 0 && n < 32 ? n : -1;
}

public static class Physics2D
{
    // Only point queries (a zero direction) are modelled: the enabled colliders on the mask's layers that hold the origin.
    public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
    {
        int n = 0;
        if (direction != Vector2.zero)
            return 0;
        foreach (var c in Engine.Find<Collider2D>())
            if (n < results.Length && c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.OverlapPoint(origin))
                results[n++] = new RaycastHit2D { collider = c };
        return n;
    }
}

// Orthographic only: world = camera xy + (screen - centre) / Screen.height * 2 * orthographicSize.
public class Camera : Behaviour
{
    public float orthographicSize = 5f;
    float K => 2f * orthographicSize / Screen.height;

    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
        var c = transform.position;
        return new Vector3(c.x + (position.x - Screen.width / 2f) * K, c.y + (position.y - Screen.height / 2f) * K, c.z + position.z);
    }

    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        var c = transform.position;
        return new Vector3((position.x - c.x) / K + Screen.width / 2f, (position.y - c.y) / K + Screen.height / 2f, position.z - c.z);
    }
}

public class SpriteRenderer : Component
{
    public Vector2 size = Vector2.one; // host side: the sprite's extent in local units

    public Bounds bounds => new Bounds(transform.position, Collider2D.Scaled(size, transform.lossyScale));
}
