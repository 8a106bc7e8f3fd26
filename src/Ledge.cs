/*
 * Lets a falling fighter catch this ledge when it is inside the trigger, below the edge, and
 * facing or pushing toward it. Each ledge adds itself to the static allLedges list.
 * OnTriggerStay2D makes the grab, and Update releases it once the fighter's grabbed field no
 * longer points here. A 3-second per-fighter ignore list stops the same fighter from grabbing
 * again at once, and leaving the trigger clears that fighter's entry early.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ledge : MonoBehaviour {
    public static List<Ledge> allLedges;
    Fighter grabbing;
    public bool rightSide;
    readonly float range = 2f;
    List<Fighter> ignores = new List<Fighter>();
    /// <summary>
    /// Parallel to ignores: the value at each index is that fighter's remaining seconds.
    /// </summary>
    List<float> ignoretimers = new List<float>();
    private void Awake()
    {
        // For ledges in a loaded scene, every Awake runs before any Start, so the resets all
        // happen before each Start adds its ledge.
        allLedges = new List<Ledge>();
    }
    // Use this for initialization
    void Start () {
        allLedges.Add(this);
	}
	
	// Update is called once per frame
	void Update () {
        if (grabbing!=null)
        {
            if (grabbing.grabbed!=this)
            {
                DeGrab();
            }
        }
        for (int i=0;i<ignores.Count;i++)
        {
            ignoretimers[i] -= Time.deltaTime;
            if (ignoretimers[i]<=0)
            {
                ignoretimers.RemoveAt(i);
                ignores.RemoveAt(i);
                // Stepping back after a removal keeps the next entry, which has shifted into slot
                // i, from being skipped.
                i--;
            }
        }
    }
    private void OnTriggerStay2D(Collider2D col)
    {
        if (grabbing == null)
        {
            Fighter checkfig = col.GetComponent<Fighter>();
            if (checkfig == null) return;
            if (ignores.Contains(checkfig)) return;
            bool isfacing = false;
            // Counts as facing when flipX matches whether the fighter stands left of the ledge.
            if (checkfig.Sprite().flipX == (checkfig.transform.position.x < transform.position.x))
            {
                isfacing = true;
            }
            // Holding the stick past 0.7 toward the ledge also counts as facing, whatever the
            // sprite shows.
            if (Controls.LStick(checkfig.player).x > 0.7f)
            {
                if (checkfig.transform.position.x < transform.position.x)
                {
                    isfacing = true;
                }
            }
            if (Controls.LStick(checkfig.player).x < -0.7f)
            {
                if (checkfig.transform.position.x > transform.position.x)
                {
                    isfacing = true;
                }
            }
            if (isfacing)
            {
                // The fighter's Ass point must be more than 0.3 below the ledge, and the fighter
                // must not be moving up.
                if ((checkfig.Ass().y + 0.3f) < transform.position.y)
                {
                    if (checkfig.Rig().velocity.y <= 0f)
                    {
                        if (checkfig.TryGrab(this))
                        {
                            ignores.Add(checkfig);
                            ignoretimers.Add(3f);
                            grabbing = checkfig;
                        }
                    }
                }
            }
        }
    }
    private void OnTriggerExit2D(Collider2D col)
    {
        Fighter checkfig = col.GetComponent<Fighter>();
        if (checkfig == null) return;
       
        // Dropping the cooldown here lets the fighter grab again as soon as it re-enters.
        if (ignores.Contains(checkfig)) {
            int index = ignores.IndexOf(checkfig);
            ignores.RemoveAt(index);
            ignoretimers.RemoveAt(index);
        }
    }
    public void DeGrab()
    {
        grabbing = null;
    }
}
