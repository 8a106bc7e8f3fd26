using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A crab's bubble: carries a Hit, drifts by its velocity, slowing and rising, and pops when its
/// Hit hits something or runs out of time (the Hit's stayTime is the bubble's life). Popped small
/// bubbles are deactivated and wait in the shared list for GetBubble to reuse them; bubbles kept
/// out of the list (big bubbles) are destroyed when they pop.
/// </summary>
public class CrabBubble : MonoBehaviour
{
    [HideInInspector]
    public Vector2 velocity;

    // Set by the creator before Start, which is when a bubble joins the shared list.
    [HideInInspector]
    public bool dontAddToList;

    // How fast the velocity eases toward the drift, per second.
    public float slowing = 3f;

    // The upward speed a bubble settles at.
    public float rise = 1.5f;

    static List<CrabBubble> bubbles = new List<CrabBubble>();

    Hit hit;
    float baseDamage;
    float basePower;
    bool popped;

    /// <summary>
    /// A small bubble: a popped one from the shared list, brought back to life, or a new one.
    /// </summary>
    public static CrabBubble GetBubble()
    {
        for (int i = 0; i < bubbles.Count; i++)
        {
            // Destroyed bubbles (scene loads) are dropped from the list.
            if (bubbles[i] == null)
            {
                bubbles.RemoveAt(i);
                i--;
                continue;
            }
            if (!bubbles[i].gameObject.activeSelf)
            {
                CrabBubble b = bubbles[i];
                b.gameObject.SetActive(true);
                return b;
            }
        }
        return FTools.Create("Attacks/CrabBubble").GetComponent<CrabBubble>();
    }

    private void Awake()
    {
        hit = GetComponent<Hit>();
        baseDamage = hit.damage;
        basePower = hit.power;
        hit.onHit.AddListener(Pop);
    }

    /// <summary>
    /// Re-arms the Hit for a reused bubble: its hit list cleared, not destroyed, and damage and
    /// power restored after any shield deflect halved them. The Hit's own OnEnable clears its
    /// queue and restarts its timer.
    /// </summary>
    private void OnEnable()
    {
        popped = false;
        hit.ResetHits();
        hit.destroyed = false;
        hit.damage = baseDamage;
        hit.power = basePower;
    }

    private void Start()
    {
        if (!dontAddToList)
        {
            bubbles.Add(this);
        }
    }

    private void Update()
    {
        // A Hit that has run out of time marks itself destroyed.
        if (hit.destroyed)
        {
            Pop();
            return;
        }
        velocity = Vector2.Lerp(velocity, Vector2.up * rise, Time.deltaTime * slowing);
        transform.position += (Vector3)(velocity * Time.deltaTime);
    }

    void Pop()
    {
        if (popped)
        {
            return;
        }
        popped = true;
        if (dontAddToList)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
