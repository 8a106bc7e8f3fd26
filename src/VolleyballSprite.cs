/*
 * Drives the visual child of a physics ball. On each Update and LateUpdate it stretches along the
 * parent's velocity above speed 50 and eases back below it, while the parent's scale drifts back
 * to its starting value. OnHit bounces the parent off whatever its Hit just struck.
 */
using UnityEngine;


public class VolleyballSprite : MonoBehaviour
{
    Rigidbody2D rig;
    Vector3 baseScale;
    Vector3 baseParentScale;

    public Collider2D physicscol;
    Vector3 physicscolscale;

    void Awake()
    {
        rig = transform.parent.GetComponent<Rigidbody2D>();
        baseScale = transform.localScale;
        baseParentScale = transform.parent.localScale;
        physicscolscale = physicscol.transform.lossyScale;
    }

    void Update()
    {
        DoUpdate();
        transform.parent.localScale = Vector3.MoveTowards(transform.parent.localScale, baseParentScale, Time.deltaTime);
    }
    void LateUpdate()
    {
        DoUpdate();
    }

    void DoUpdate()
    {
        if (rig.velocity.magnitude > 50f)
        {
            // Example: at speed 80, mag is 30, so the x scale grows 0.3 over its base.
            float mag = rig.velocity.magnitude - 50f;
            transform.right = rig.velocity.normalized;
            transform.localScale = baseScale + new Vector3(mag/100f, 0f, 0f);
        }
        else
        {
            transform.localScale = Vector3.Lerp(transform.localScale, baseScale, Time.deltaTime*8f);
        }
    }

    public void OnHit()
    {
        Hit hit = transform.parent.GetComponent<Hit>();
        Collider2D struck = hit.justHit;
        if (struck != null)
        {
            Vector2 fdir = struck.transform.position-hit.transform.position;
            fdir = fdir.normalized;
            Vector2 rv = rig.velocity;
            // pr is the velocity component along the line to the struck collider. Subtracting it
            // twice mirrors the velocity across that line's perpendicular, and the 0.2 factor then
            // keeps a fifth of the speed.
            Vector2 pr = fdir * Vector2.Dot(rv, fdir);
            rv -= pr;
            rv -= pr;
            rv *= 0.2f;
            rig.velocity = rv;
            
        }
    }
    public void OnDestr()
    {
    }
}
