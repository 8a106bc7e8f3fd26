/*
 * Moves a shot through depth at z_velocity and reshapes it by how far its |z| is from the plane.
 * Up to 3 the shot is white, normal size and can collide. From 3 to 6 it is half transparent,
 * growing toward negative z and shrinking toward positive z. Past 6 it fades to clear.
 */
using UnityEngine;

public class OmenShot : MonoBehaviour
{
    /// <summary>
    /// Shared with OmenLaser, which trims its beam to the same depth.
    /// </summary>
    public static readonly float Z_THRESHOLD = 3;
    public float z_velocity = 0;
    ParticleSystem ps;
    Collider2D col;
    Vector3 base_scale;
    void Awake()
    {
        ps = GetComponent<ParticleSystem>();
        base_scale = transform.localScale;
        col = GetComponent<Collider2D>();
    }
    static Color halfc = new Color(1, 1, 1, 0.5f);
    Color c = Color.white;
    float scale = 1;
    void Update()
    {
        Vector3 pos = transform.position;
        pos.z += z_velocity * Time.deltaTime;
        transform.position = pos;
        float zAbs = Mathf.Abs(pos.z);
        if (zAbs < Z_THRESHOLD)
        {
            c = Color.Lerp(c, Color.white, Time.deltaTime * 2);
            scale = Mathf.Lerp(scale, 1f, Time.deltaTime);
        }
        else if (zAbs < Z_THRESHOLD * 2)
        {
            c = Color.Lerp(c, halfc, Time.deltaTime * 2);
            float m = zAbs - Z_THRESHOLD;
            m /= Z_THRESHOLD;
            // Example: z = -4.5 gives m = 0.5 and target scale 2.5; z = +4.5 gives 0.75.
            if (pos.z < 0)
            {
                scale = Mathf.Lerp(scale, 2f + m * 1f, Time.deltaTime);
            }
            else
            {
                scale = Mathf.Lerp(scale, 1f - m * 0.5f, Time.deltaTime);
            }
        }
        else
        {
            c = Color.Lerp(c, Color.clear, Time.deltaTime * 2);
            if (pos.z < 0)
            {
                scale = Mathf.Lerp(scale, 4f, Time.deltaTime);
            }
            else
            {
                scale = Mathf.Lerp(scale, 0f, Time.deltaTime);
            }
        }
        var main = ps.main;
        main.startColor = c;
        transform.localScale = base_scale * scale;
        // Only a shot within the threshold can hit.
        col.enabled = zAbs < Z_THRESHOLD;
    }
}
