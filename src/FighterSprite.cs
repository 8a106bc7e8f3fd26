using UnityEngine;

/// <summary>
/// On a fighter's sprite: turns it to the fighter's direction (flipX means facing right; no
/// horizontal direction keeps the last facing) and applies alpha to its colour.
/// </summary>
public class FighterSprite : MonoBehaviour
{
    public float alpha = 1f;

    Fighter fighter;
    SpriteRenderer sr;

    void Awake()
    {
        fighter = GetComponentInParent<Fighter>();
        sr = GetComponent<SpriteRenderer>();
    }

    void LateUpdate()
    {
        if (fighter.direction.x > 0f)
        {
            sr.flipX = true;
        }
        else if (fighter.direction.x < 0f)
        {
            sr.flipX = false;
        }
        Color c = sr.color;
        c.a = alpha;
        sr.color = c;
    }
}
