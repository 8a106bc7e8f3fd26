using UnityEngine;

/// <summary>
/// Child of a fighter with the shield's SpriteRenderer: shown while the fighter shields, shrinking
/// as the shield drains, and flashing white when a hit lands on it.
/// </summary>
public class StatusDrawer : MonoBehaviour
{
    // Seconds a shield hit shows white.
    const float FLASH_TIME = 0.1f;

    Fighter fighter;
    SpriteRenderer sr;
    Vector3 homeScale;
    Color baseColor;
    float flash;

    void Awake()
    {
        fighter = GetComponentInParent<Fighter>();
        fighter.statusDrawer = this;
        sr = GetComponent<SpriteRenderer>();
        homeScale = transform.localScale;
        baseColor = sr.color;
        sr.enabled = false;
    }

    public void ShieldHit()
    {
        flash = FLASH_TIME;
    }

    void LateUpdate()
    {
        sr.enabled = fighter.shielding && fighter.shieldAmount > 0f;
        // A full shield shows at its home size, an empty one at half.
        transform.localScale = homeScale * (0.5f + 0.5f * Mathf.Clamp01(fighter.shieldAmount));
        flash -= Time.unscaledDeltaTime;
        sr.color = flash > 0f ? Color.white : baseColor;
    }
}
