/*
 * Sweeps a beam along its forward for about 0.35 s. Each frame it hits each fighter other than its
 * owner at most once, spawning an explosion hitbox at the point of contact. When the time runs out
 * it stops its particles and destroys itself once the last one is gone. Its forward is shortened
 * wherever its depth would pass OmenShot's threshold.
 */
using System.Collections.Generic;
using UnityEngine;

public class OmenLaser : MonoBehaviour
{
    ParticleSystem ps;
    /// <summary>
    /// Holds fighters already struck, so each takes one explosion per laser.
    /// </summary>
    List<CanHit> alreadyHit;
    public Fighter parent;
    public ParticleSystem effect;
    void Awake()
    {
        ps = GetComponentInChildren<ParticleSystem>();
        alreadyHit = new List<CanHit>();
    }
    bool started = false;
    float threshold = 0.2f;
    float t = 0.35f;
    public float range = 20;
    public float power = 0.5f;
    void Update()
    {
        // The first frame does nothing; the countdown and the zapping start on the next one.
        if (!started)
        {
            started = true;
            return;
        }
        t -= Time.deltaTime;
        if (t < 0)
        {
            ps.Stop();
            if (ps.particleCount == 0)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            Vector3 frwd = transform.forward.normalized;
            frwd *= range;
            // Trims a beam that points steeply in depth. With range 20 and |z| = 12, over is 9 and
            // the scale 0.25, so z becomes 3 and the planar part shrinks by the same factor.
            float z_abs = Mathf.Abs(frwd.z);
            float overThreshold = z_abs - OmenShot.Z_THRESHOLD;
            if (overThreshold > 0)
            {
                frwd *= 1 - overThreshold/z_abs;
            }
            Zap(frwd);
        }
    }
    void Zap(Vector2 v)
    {
        // The cast is 2D, radius 0.4, along the vector's x and y only.
        RaycastHit2D[] r = Physics2D.CircleCastAll(transform.position, 0.4f, v, v.magnitude);
        foreach(RaycastHit2D rh in r)
        {
            Fighter f = rh.collider.GetComponent<Fighter>();
            if(f == parent || f == null)
            {
                continue;
            }
            if(alreadyHit.Contains(f))
            {
                continue;
            }
            alreadyHit.Add(f);
            Hit h = FTools.Create("Hitboxes/Omen Laser Explosion").GetComponent<Hit>();
            h.transform.position = rh.point;
            h.direction = v.normalized;
            // Power from Omen, 0..1, raises the explosion by up to double.
            h.power *= (1 + power);
            h.parent = parent;
            h.hurtParent = false;
        }
    }
}
