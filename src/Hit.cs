/*
 * A timed hitbox that collects CanHit targets from trigger contacts, or from raycasts along its
 * velocity, and applies the hits in FixedUpdate. Trigger filters each contact and queues accepted
 * targets in tohit. FixedUpdate then calls Hit on each queued target, records it in the hit list
 * and applies the createOnHit, destroyOnHit, setInactiveOnHit and disableOnHit options. Update
 * counts stayTime down and, at zero, marks the hitbox destroyed, fires onDestroy and optionally
 * destroys it. Enabled hitboxes also register in a static list and check for overlaps with each
 * other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class Hit : MonoBehaviour
{
    public float damage = 10f;
    public float power = 50f;

    /// <summary>
    /// Replaced by ShieldDeflect with a unit vector pointing from the shielder to the parent.
    /// </summary>
    public Vector2 direction;
    public float radialPortion = 0.1f;

    /// <summary>
    /// Seconds the hitbox lives before Update marks it destroyed; reloaded into timer on Start and
    /// on every enable.
    /// </summary>
    public float stayTime = 0.1f;

    public bool destroyObject = true;

    public Fighter parent;
    public bool hurtParent;

    public bool destroyOnHit;
    public bool setInactiveOnHit;
    public bool disableOnHit;

    public bool destroyed;
    public GameObject createOnHit;

    public bool hitsObjects;
    public bool canHitMultipleTimes;
    public bool canBeDeflected = true;
    public float basePowerMult = 0.1f;
    public float scaling = 1f;

    [HideInInspector]
    public Collider2D justHit;

    /// <summary>
    /// Trigger ignores contacts while this object's Rigidbody2D moves slower than this; the default
    /// of zero lets every speed through.
    /// </summary>
    public float hurtVelocity;

    public bool bullet_check_via_raycasts;

    public UnityEvent onHit;
    public UnityEvent onDestroy;

    /// <summary>
    /// Targets already hit. SetHitList can make several hitboxes share one list, so a target counts
    /// only once across all of them.
    /// </summary>
    List<CanHit> hit = new List<CanHit>();
    /// <summary>
    /// Queue filled by Trigger and drained in the next FixedUpdate.
    /// </summary>
    List<CanHit> tohit = new List<CanHit>();

    Collider2D col;
    Rigidbody2D rig;

    float timer;

    public void SetHitList(List<CanHit> _hit)
    {
        // Stores the reference rather than a copy, so later additions show up for every holder of
        // the list.
        hit = _hit;
    }

    public List<CanHit> HitsMade()
    {
        return hit;
    }

    private void Awake()
    {
        rig = GetComponent<Rigidbody2D>();
        col = GetComponent<Collider2D>();
    }

    void Start()
    {
        timer = stayTime;
    }

    public void ResetTimer()
    {
        timer = stayTime;
    }

    public void EndTimer()
    {
        // Below zero, so the next Update runs the expiry path unless the hitbox is already
        // destroyed.
        timer = -1f;
    }

    /// <summary>
    /// With newlist true, a fresh list detaches this hitbox from any shared list; otherwise Clear
    /// empties the shared list for every hitbox that holds it.
    /// </summary>
    public void ResetHits(bool newlist=false)
    {
        if(newlist)
        {
            hit = new List<CanHit>();
        }
        else
        {
            hit.Clear();
        }
    }

    /// <summary>
    /// Does nothing when there is no parent or when the shielder is the parent. If this hitbox
    /// overlaps its parent's hitbox, damage and power are halved and aimed back at the parent: a
    /// weak block shoves the parent by 20 units of velocity, and a strong block hits the parent
    /// with this hitbox. Otherwise a moving hitbox is halved and reflected.
    /// </summary>
    public void ShieldDeflect(bool weak, Fighter shielder)
    {
        if(parent != null && parent != shielder)
        {
            if(col.bounds.Intersects(parent.Hitbox().bounds))
            {
                damage *= 0.5f;
                power *= 0.5f;
                direction = (parent.transform.position - shielder.transform.position).normalized;
                if (weak)
                {
                    parent.Rig().velocity += direction.normalized * 20f;
                }
                else
                {
                    parent.Hit(this);
                    FTools.PlaySound("metalhit");
                    FTools.PlaySound("deflect");
                }
            }
            else if (rig != null)
            {
                damage *= 0.5f;
                power *= 0.5f;
                // Reverses the motion; for example, a velocity of (5, -2) becomes (-5, 2).
                rig.velocity = -rig.velocity;
                if (canBeDeflected)
                {
                    // Lets the reflected projectile pass the parent checks in Trigger.
                    hurtParent = true;
                }
            }
        }
    }

    private void FixedUpdate()
    {
        if (destroyed)
        {
            // destroyed was set by a hit in an earlier step, so the object is removed before
            // anything else runs in this step.
            if (destroyOnHit)
            {
                Destroy(gameObject);
                return;
            }
        }

        if(bullet_check_via_raycasts && rig != null)
        {
            // use a raycast for fast moving hitboxes
            if(rig.velocity.magnitude > 0f)
            {
                // The ray length is the distance covered in one physics step; for example, a speed
                // of 50 with a step of 0.02 s gives a length of 1 unit.
                RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, rig.velocity.normalized, rig.velocity.magnitude*Time.fixedDeltaTime);
                for(int i = 0; i < hits.Length; i++)
                {
                    // The ray starts inside this hitbox's own collider, so that hit is skipped.
                    if(hits[i].collider != col)
                    {
                        Trigger(hits[i].collider);
                    }
                }
            }
        }

        for(int i = 0; i < tohit.Count; i++)
        {
            // A target already in hit is dropped without being hit again. A repeat hit therefore
            // needs ResetHits first.
            if(hit.Contains(tohit[i]))
            {
                // RemoveAt followed by i-- keeps the index on the next element after the list
                // shifts.
                tohit.RemoveAt(i);
                i--;
                continue;
            }
            tohit[i].Hit(this);
            if(onHit != null)
            {
                onHit.Invoke();
            }
            hit.Add(tohit[i]);
            if(createOnHit != null)
            {
                Instantiate(createOnHit, transform.position, Quaternion.identity);
            }

            if(destroyOnHit)
            {
                destroyed = true;
            }

            if(setInactiveOnHit)
            {
                gameObject.SetActive(false);
            }

            if(disableOnHit)
            {
                enabled = false;
            }

            tohit.RemoveAt(i);
            i--;
        }
    }

    /// <summary>
    /// Every hitbox enabled so far; stale entries are pruned lazily in OnEnable.
    /// </summary>
    static List<Hit> allHits = new List<Hit>();

    void OnEnable()
    {
        // Discards contacts queued before the hitbox was disabled, so they are not applied after
        // re-enabling.
        tohit.Clear();
        ResetTimer();
        // Runs the overlap scan only when stayTime is positive.
        if (timer > 0f)
        {
            for(int i = 0; i < allHits.Count; i++)
            {
                // Removes entries that are destroyed, disabled or already marked destroyed before
                // using them.
                if(allHits[i] == null || !allHits[i].isActiveAndEnabled || allHits[i].destroyed)
                {
                    allHits.RemoveAt(i);
                    i--;
                    continue;
                }
                if(allHits[i].col.bounds.Intersects(col.bounds))
                {
                    IntersectHit(this, allHits[i]);
                }
            }
        }
        // Added after the scan, so a hitbox never tests against itself.
        allHits.Add(this);
    }

    static float DAMAGE_OVERWHELM = 5f;
    static float POWER_OVERWHELM = 4f;
    static void IntersectHit(Hit a, Hit b)
    {
    }

    void Update()
    {
        // When the timer runs out, destroyed is set, onDestroy fires once and, with
        // destroyObject, the hitbox is removed.
        timer -= Time.deltaTime;

        // The !destroyed guard makes this block run only once per lifetime.
        if (timer <= 0f && !destroyed)
        {
            destroyed = true;
            if(onDestroy != null)
            {
                onDestroy.Invoke();
            }
            if (destroyObject)
            {
                Destroy(gameObject);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Trigger(other);
    }

    /// <summary>
    /// Runs every physics step while overlapping, so targets are re-offered each step; the hit list
    /// and the tohit check stop duplicates.
    /// </summary>
    void OnTriggerStay2D(Collider2D col)
    {
        Trigger(col);
    }

    void Trigger(Collider2D col)
    {
        if (destroyed)
        {
            return;
        }

        // Unless hurtParent is set, touching its own fighter calls FriendlyTouch on its MoveSet
        // instead of hitting.
        if (parent != null)
        {
            // Touching the parent notifies its MoveSet once and ends here.
            if(col.gameObject.GetComponent<Fighter>() == parent)
            {
                if(!hurtParent)
                {
                    col.gameObject.GetComponent<MoveSet>().FriendlyTouch(this);
                    return;
                }
            }
        }
        if (GetComponent<Rigidbody2D>() != null)
        {
            if (GetComponent<Rigidbody2D>().velocity.magnitude < hurtVelocity)
            {
                return;
            }
        }

        // Colliders in this hitbox's own object hierarchy are ignored.
        if (col.transform.root == transform.root)
        {
            return;
        }

        CanHit hitCatcher = col.GetComponent<CanHit>();
        // Without hitsObjects, only colliders that carry a CanHit component go any further.
        if (!hitsObjects && hitCatcher == null)
        {
            return;
        }

        // Stage contacts run the same spawn and on-hit flags as a real hit, then stop without
        // queuing any target.
        if(hitCatcher == null && hitsObjects && col.gameObject.layer == LayerMask.NameToLayer("Stage") || col.gameObject.layer == LayerMask.NameToLayer("PassableStage"))
        {
            if (createOnHit != null)
            {
                Instantiate(createOnHit, transform.position, Quaternion.identity);
            }

            if (destroyOnHit)
            {
                destroyed = true;
            }

            if (setInactiveOnHit)
            {
                gameObject.SetActive(false);
            }

            if (disableOnHit)
            {
                enabled = false;
            }
            return;
        }

        if(hitCatcher != null)
        {
            if(hitCatcher != parent || hurtParent)
            {
                // A repeat target is let through only when canHitMultipleTimes is set.
                if(hit.Contains(hitCatcher) && !canHitMultipleTimes)
                {
                    return;
                }

                // Keeps a target from being queued twice in the same step.
                if(!tohit.Contains(hitCatcher))
                {
                    tohit.Add(hitCatcher);
                    justHit = col;
                }
            }
            else if(hitCatcher != null && hitCatcher == parent && !hurtParent)
            {
                (hitCatcher as Fighter).GetComponent<MoveSet>().FriendlyTouch(this);
            }
        }
    }

    static GameObject hitPrefab;
    public static Hit CreateHitbox(Fighter f, Vector2 position, float dmg)
    {
        // The default prefab is loaded from Resources on the first call and cached in the static
        // field.
        if(hitPrefab == null)
        {
            hitPrefab = Resources.Load<GameObject>("Hitboxes/Hit");
        }
        return CreateHitbox(hitPrefab, f, position, dmg);
    }

    public static Hit CreateHitbox(GameObject prefab, Fighter f, Vector2 position, float dmg)
    {
        // Awake and OnEnable of an active prefab run inside Instantiate, before the parent,
        // position and damage are set below; any other settings come from the prefab.
        GameObject newg = Instantiate(prefab);
        Hit h = newg.GetComponent<Hit>();
        h.parent = f;
        h.transform.position = position;
        h.damage = dmg;
        return h;
    }
}
