using UnityEngine;

/// <summary>
/// The character select screen's background lines: each Pulse swells them once, then they ease
/// back to their own scale.
/// </summary>
public class FunkLineEffect : MonoBehaviour
{
    public static FunkLineEffect inst;

    private Vector3 homeScale;
    private float pulse = 0f;

    // A pulse swells the lines by 15% and fades out over 0.4 s.
    private const float PULSE_SIZE = 0.15f;
    private const float PULSE_TIME = 0.4f;

    void Awake()
    {
        inst = this;
        homeScale = transform.localScale;
    }

    void Update()
    {
        pulse = Mathf.Max(0f, pulse - Time.deltaTime / PULSE_TIME);
        // Squaring eases the swell out, fast at first and gently at the end.
        transform.localScale = homeScale * (1f + pulse * pulse * PULSE_SIZE);
    }

    public void Pulse()
    {
        pulse = 1f;
    }
}
