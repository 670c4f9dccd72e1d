// Stand-in for the Unity engine's Transform: a 2D hierarchy (rotation only about z).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    internal Transform par;
    internal readonly List<Transform> kids = new();
    public Vector3 localPosition, localEulerAngles, localScale = Vector3.one;

    public Transform parent { get => par; set => SetParent(value); }
    public Transform root => par is null ? this : par.root;
    public Transform GetChild(int index) => kids[index];
    public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
    internal float rot => localEulerAngles.z + (par is null ? 0f : par.rot);
    public Vector3 lossyScale => par is null ? localScale : Mul(par.lossyScale, localScale);

    public Vector3 position
    {
        get => par is null ? localPosition : par.TransformPoint(localPosition);
        set => localPosition = par is null ? value : par.InverseTransformPoint(value);
    }

    /// <summary>
    /// Matches only a direct child by exact name, unlike Unity, which also accepts a path such as
    /// "a/b".
    /// </summary>
    public Transform Find(string n) => kids.Find(k => k.name == n);

    public bool IsChildOf(Transform parent)
    {
        for (var t = this; t is not null; t = t.par)
            if (ReferenceEquals(t, parent))
                return true;
        return false;
    }

    public void SetParent(Transform p, bool worldPositionStays = true)
    {
        if (ReferenceEquals(p, par) || (p is not null && p.IsChildOf(this)))
            return;
        bool was = go.activeInHierarchy;
        Vector3 wp = position, ws = lossyScale;
        float wr = rot;
        par?.kids.Remove(this);
        par = p;
        p?.kids.Add(this);
        if (worldPositionStays)
        {
            position = wp;
            localEulerAngles.z = wr - (p is null ? 0f : p.rot);
            var ps = p is null ? Vector3.one : p.lossyScale;
            localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
        }
        go.Changed(was);
    }

    public Vector3 TransformPoint(Vector3 p)
    {
        float a = localEulerAngles.z * Mathf.Deg2Rad, c = MathF.Cos(a), s = MathF.Sin(a);
        float x = p.x * localScale.x, y = p.y * localScale.y;
        var r = new Vector3(c * x - s * y + localPosition.x, s * x + c * y + localPosition.y, p.z * localScale.z + localPosition.z);
        return par is null ? r : par.TransformPoint(r);
    }

    public Vector3 InverseTransformPoint(Vector3 p)
    {
        if (par is not null)
            p = par.InverseTransformPoint(p);
        float a = -localEulerAngles.z * Mathf.Deg2Rad, c = MathF.Cos(a), s = MathF.Sin(a);
        float x = p.x - localPosition.x, y = p.y - localPosition.y;
        return new Vector3(Div(c * x - s * y, localScale.x), Div(s * x + c * y, localScale.y), Div(p.z - localPosition.z, localScale.z));
    }

    static float Div(float a, float b) => b == 0f ? 0f : a / b;
    static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
}
