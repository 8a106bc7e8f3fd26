/*
 * Spins its object about world axes at xr, yr and zr degrees per second, and decays those rates
 * every frame; Omen's moves write the rates and read their Magnitude.
 */
using UnityEngine;

public class Oscillate : MonoBehaviour
{
    float xt = 0;
    float yt = 0;
    float zt = 0;

    public float xr = 45;
    public float yr = 45;
    public float zr = 45;
    public bool spin_paused = false;
    Rigidbody2D rig;
    void Awake()
    {
        rig = GetComponentInParent<Rigidbody2D>();
    }
    void Update()
    {
        Vector3 rotational = new Vector3(xr, yr, zr);

        // Decays each rate by 0.3 × deltaTime of its size per frame, even while the spin is
        // paused.
        Slowdown(Time.deltaTime * 0.3f);
        if (!spin_paused)
        {
            transform.Rotate(rotational * Time.deltaTime, Space.World);
        }
    }
    public void Slowdown(float d)
    {
        xr = FTools.FloatMoveToward(xr, 0, Mathf.Abs(xr) * d);
        yr = FTools.FloatMoveToward(yr, 0, Mathf.Abs(yr) * d);
        zr = FTools.FloatMoveToward(zr, 0, Mathf.Abs(zr) * d);
    }

    public float Magnitude()
    {
        return Mathf.Sqrt(xr * xr + yr * yr + zr * zr);
    }
}
