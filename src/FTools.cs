using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared helpers of the game: prefab creation, sounds, alpha and number easing, vectors.
/// </summary>
public static class FTools
{
    /// <summary>
    /// An instance of the prefab at Resources/path.
    /// </summary>
    public static GameObject Create(string path)
    {
        return Object.Instantiate(Resources.Load<GameObject>(path));
    }

    /// <summary>
    /// Sounds live under Resources/Sounds, e.g. "hit1" or "Voice/ChooseChar".
    /// </summary>
    public static AudioClip GetClip(string name)
    {
        return Resources.Load<AudioClip>("Sounds/" + name);
    }

    public static AudioSource PlaySound(string name, float volume = 1f)
    {
        return PlaySound(GetClip(name), volume);
    }

    /// <summary>
    /// Plays the clip on a new object that is destroyed once the clip has played.
    /// </summary>
    public static AudioSource PlaySound(AudioClip clip, float volume = 1f)
    {
        GameObject g = new GameObject("Sound " + clip.name);
        AudioSource source = g.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.Play();
        Object.Destroy(g, clip.length);
        return source;
    }

    public static void SetAlpha(Graphic g, float alpha)
    {
        Color c = g.color;
        c.a = alpha;
        g.color = c;
    }

    public static void MoveAlphaToward(Graphic g, float alpha, float maxDelta)
    {
        SetAlpha(g, FloatMoveToward(g.color.a, alpha, maxDelta));
    }

    /// <summary>
    /// Moves a toward b by at most maxDelta, without passing it.
    /// </summary>
    public static float FloatMoveToward(float a, float b, float maxDelta)
    {
        if (Mathf.Abs(b - a) <= maxDelta)
        {
            return b;
        }
        return a + Mathf.Sign(b - a) * maxDelta;
    }

    /// <summary>
    /// "#96ff6c" (the # is optional) to an opaque colour.
    /// </summary>
    public static Color ColorFromHex(string hex)
    {
        hex = hex.TrimStart('#');
        int rgb = System.Convert.ToInt32(hex, 16);
        return new Color(((rgb >> 16) & 255) / 255f, ((rgb >> 8) & 255) / 255f, (rgb & 255) / 255f, 1f);
    }

    /// <summary>
    /// Layer mask of everything a fighter can stand on.
    /// </summary>
    public static int StageMask()
    {
        return LayerMask.GetMask("Stage", "PassableStage");
    }

    /// <summary>
    /// True when any component is NaN or infinite.
    /// </summary>
    public static bool BadVector3(Vector3 v)
    {
        return float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z)
            || float.IsInfinity(v.x) || float.IsInfinity(v.y) || float.IsInfinity(v.z);
    }

    /// <summary>
    /// The part of v along onNormal; zero for a zero normal.
    /// </summary>
    public static Vector2 Project(Vector2 v, Vector2 onNormal)
    {
        float sqr = Vector2.Dot(onNormal, onNormal);
        if (sqr == 0f)
        {
            return Vector2.zero;
        }
        return onNormal * (Vector2.Dot(v, onNormal) / sqr);
    }

    /// <summary>
    /// Signed angle turning from toward to, counter-clockwise positive, in -180..180 degrees, or in
    /// radians (-PI..PI) when degrees is false. Zero when either vector is zero.
    /// </summary>
    public static float AngleFromTo(Vector2 from, Vector2 to, bool degrees)
    {
        float angle = Mathf.Atan2(from.x * to.y - from.y * to.x, Vector2.Dot(from, to));
        if (degrees)
        {
            angle *= Mathf.Rad2Deg;
        }
        return angle;
    }

    /// <summary>
    /// The first T on this transform or any of its parents, nearest first; null when none.
    /// </summary>
    public static T GetComponentInParents<T>(this Transform t)
    {
        return t.GetComponentInParent<T>();
    }
}
