/*
 * Shows a player's current controller type as a button and, while a hand's fingertip rests on it,
 * fans out the other controller types as icons that can be clicked to switch. Start clones the
 * base button once per entry in possible_joysticks and works out one arc slot per clone. Each
 * Update calls Refresh to read the player's joystick from JoystickManager, tests every hand's
 * fingertip, then moves and fades the clones. A click asks JoystickManager for the new type.
 * joystick_sprites must be index-aligned with possible_joysticks and hold at least as many
 * entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JoystickSwitch : MonoBehaviour {
    bool active;
    List<Image> joystick_buttons = new List<Image>();
    public List<Sprite> joystick_sprites;
    public Image base_joystick_button;
    List<Vector3> positions = new List<Vector3>();
    /// <summary>
    /// Once set, fingertips are tested against col instead of the base button's collider, so the
    /// menu stays open while the finger moves off the base onto the fanned icons.
    /// </summary>
    bool overlapping;
    public List<string> possible_joysticks;
    public Collider2D col;
    public int player = 1;
	// Use this for initialization
	void Start () {
        // Slots start straight above the centre, or straight below it when the object sits below y
        // = 0, and step 30 degrees around the circle.
        float on_circle = 90f * Mathf.Deg2Rad;
        if (transform.position.y < 0) on_circle = 270f * Mathf.Deg2Rad;
        float increment = -30f*Mathf.Deg2Rad;
        // Flips the step so the fan opens toward x = 0. At top-right the angles run 90, 120, 150
        // degrees (leftward), and at top-left they run 90, 60, 30 (rightward). The bottom corners
        // mirror this starting from 270.
        if ((transform.position.y < 0)!=(transform.position.x > 0))
        {
            increment = -increment;
        }
        for (int i = 0; i < possible_joysticks.Count; i++) {
            GameObject nub = Instantiate(base_joystick_button.gameObject);
            Image joy = nub.GetComponent<Image>();
            joystick_buttons.Add(joy);
            joy.sprite = joystick_sprites[i];
            // Clones start invisible and stacked on the base; Update eases them outward.
            FTools.SetAlpha(joy, 0);
            joy.transform.SetParent(transform);
            joy.transform.localPosition = Vector3.zero;
            positions.Add(new Vector3(Mathf.Cos(on_circle), Mathf.Sin(on_circle), 0f) * 70);
            on_circle += increment;
		}
	}
	
	// Update is called once per frame
	void Update () {
        Refresh();
        if (!active)
        {
            base_joystick_button.enabled = false;
            return;
        }
        else
        {
            base_joystick_button.enabled = true;
        }
        int touching_count = 0;
        foreach (Hand hand in Hand.allHands){
            Vector2 fingertip = hand.Finger().transform.position;


            if (overlapping)
            {
                if (col.OverlapPoint(fingertip))
                {
                    hand.no_rotate = true;
                    touching_count++;
                }
            }
            else
            {
                if (base_joystick_button.GetComponent<Collider2D>().OverlapPoint(fingertip))
                {
                    hand.no_rotate = true;
                    touching_count++;
                }
            }

        }
        overlapping = touching_count > 0;
        int count_on_screen = 0;
        //if we're overlapping, move active buttons onto circle of radius 70 pixels (70's good, right?)
        for (int i=0;i<joystick_buttons.Count;i++)
        {
            Image joy = joystick_buttons[i];
            // The clone showing the current type is hidden and takes no slot.
            joy.enabled = joy.sprite != base_joystick_button.sprite;
            HopAround hop = joy.GetComponent<HopAround>();
            if (overlapping&&joy.enabled)
            {
                // Slots are indexed by the count of enabled clones so far, not by i, so hiding the
                // current type leaves no gap in the arc.
                Vector3 goto_here = positions[count_on_screen];
                // Lerping by deltaTime*4 covers a fixed fraction of the remaining distance each
                // frame (about 7% at 60 fps), which gives an ease-out.
                hop.MoveHome(Vector3.Lerp(hop.Home(), goto_here, Time.deltaTime * 4f));
                float targ_alpha = 0.5f;
                Collider2D joypart = joy.GetComponent<Collider2D>();
                foreach (Hand hand in Hand.allHands)
                {
                    Vector2 fingertip = hand.Finger().transform.position;
                    if (joypart.OverlapPoint(fingertip))
                    {
                        targ_alpha = 1f;
                        if (hand.Click())
                        {
                            // Returning right after the switch leaves the remaining clones
                            // unchanged this frame; they resume on the next Update.
                            JoystickManager.DemandJoystickTypeSwitch(player, possible_joysticks[i]);
                            Refresh();
                            return; //just stopping the method right here.
                        }
                        // Only the first hand found over this icon is checked for a click.
                        break;
                    }
                }
                FTools.MoveAlphaToward(joy, targ_alpha, Time.deltaTime * 4f);
            }
            else
            {
                hop.MoveHome(Vector3.Lerp(hop.Home(), Vector3.zero, Time.deltaTime * 4f));
                FTools.MoveAlphaToward(joy, 0f, Time.deltaTime * 4f);
            }
            if (joy.enabled) count_on_screen++;
        }
	}

    void Refresh()
    {
        Joystick j = JoystickManager.GetPlayerJoystick(player);
        if (j==null)
        {
            active = false;
            return;
        }
        if (j is Joystick_CPU)
        {
            // The base sprite is left unchanged in this branch.
            active = false; //if it's cpu you don't need to show it!
        }
        else
        {
            active = true;
            Sprite to_set = null;
            for (int i = 0; i < possible_joysticks.Count; i++)
            {
                
                if (j.type.Equals(possible_joysticks[i]))
                {
                    to_set = joystick_sprites[i];
                    break;
                }
            }
            // If no entry matches j.type, to_set stays null and the base button's sprite is
            // cleared.
            base_joystick_button.sprite = to_set;
        }
    }
}
