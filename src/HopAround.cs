using System;
using UnityEngine;

/// <summary>
/// Makes an object bob from its starting local position along a sine curve sideways and an
/// upward-only bounce.
/// </summary>
public class HopAround : MonoBehaviour
{
    Vector3 home;

    public float speed = 10f;

    public float xMag = 0.35f;
    public float yMag = 0.6f;

    float t;

    private void Start()
    {
        home = transform.localPosition;
        // A random phase and about 10 percent speed spread keep several hoppers out of sync.
        t = UnityEngine.Random.Range(0f, 100f);
        speed *= UnityEngine.Random.Range(0.9f, 1.1f);
    }

    float screenScale;

    private void LateUpdate()
    {
        // Scales the offset to screen width; for example, at 1920 px wide, screenScale is 19.2, so
        // the height peaks at 0.6 * 19.2 = 11.52.
        screenScale = Screen.width / 100f;
        transform.localPosition = home + new Vector3(Mathf.Sin(t) * xMag * screenScale, Mathf.Abs(Mathf.Cos(t)) * yMag * screenScale, 0f);
        t += Time.deltaTime * speed;
    }

    public Vector3 Home()
    {
        return home;
    }

    public void MoveHome(Vector3 v)
    {
        home = v;
    }
}
