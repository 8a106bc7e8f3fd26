using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A clickable control on the character select screen: its Collider2D is tested against every
/// hand's fingertip in world space.
/// </summary>
public class MenuButton : MonoBehaviour
{
    // The hands whose fingertip is over the collider this frame.
    public List<Hand> overlapping = new List<Hand>();
    // True on a frame when one of those hands clicks.
    public bool click = false;

    private Collider2D col;

    void Awake()
    {
        col = GetComponent<Collider2D>();
    }

    void Update()
    {
        overlapping.Clear();
        click = false;
        foreach (Hand h in Hand.allHands)
        {
            if (col.OverlapPoint(h.Finger().transform.position))
            {
                overlapping.Add(h);
                // Keeps the hand from tilting its fingertip off the button.
                h.no_rotate = true;
                if (h.Click())
                    click = true;
            }
        }
    }

    // A hidden button holds no stale click for the frame it comes back.
    void OnDisable()
    {
        overlapping.Clear();
        click = false;
    }
}
