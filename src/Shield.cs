using UnityEngine;

public class Shield : MonoBehaviour, CanHit
{
    private Fighter parent;
    private Collider2D col;

    // Use this for initialization
    void Start ()
    {
        col = GetComponent<Collider2D>();
        parent = transform.GetComponentInParents<Fighter>();
	}

    // Update is called once per frame
    void Update ()
    {
        // The collider only exists while shielding with shield left, so hits pass through
        // otherwise.
        col.enabled = (parent.shielding && parent.shieldAmount > 0);
	}

    /// <summary>
    /// Hits on the shield go to the owning fighter.
    /// </summary>
    public bool Hit(Hit h)
    {
        return parent.Hit(h);
    }
}
