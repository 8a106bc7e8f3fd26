using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One player's cursor on the character select screen. World units there are screen pixels with
/// the origin at the screen centre, so the hand moves in pixels and stays inside the screen. Its
/// fingertip is the point boxes and buttons test with Collider2D.OverlapPoint. A human's A over a
/// CPU's hand grabs that hand; the next A drops it and the CPU confirms where it landed.
/// </summary>
public class Hand : MonoBehaviour
{
    // Live hands only: a hand joins when enabled and leaves when disabled, so a hidden hand (a
    // human who has selected) presses nothing.
    public static List<Hand> allHands = new List<Hand>();

    public GameObject finger;

    // 0 until its PlayerSelectBox names the player, so an unclaimed hand reads no input.
    public int playerNum = 0;
    public bool cpu_click = false;
    public bool no_rotate = false;
    public bool help = false;
    public List<Hand> parent_highlighters = new List<Hand>();
    public Hand parent_grabber;

    private Collider2D col;
    private Hand held;
    private Vector3 heldOffset;
    private int clickFrame = -1;
    private float lean;
    private float tilt;

    // Full stick crosses the screen height in about 0.8 s.
    private const float SPEED = 1.2f;
    private const float MAX_TILT = 20f;
    private const float TILT_SPEED = 10f;

    public GameObject Finger()
    {
        return finger;
    }

    /// <summary>
    /// True on the frame the player presses A, or while a CPU confirm (cpu_click) is pending.
    /// </summary>
    public bool Click()
    {
        return cpu_click || Controls.ButtonDown("A", playerNum);
    }

    void Awake()
    {
        col = GetComponent<Collider2D>();
    }

    void OnEnable()
    {
        allHands.Add(this);
    }

    void OnDisable()
    {
        allHands.Remove(this);
        foreach (Hand h in allHands)
            h.parent_highlighters.Remove(this);
        parent_highlighters.Clear();
        if (held != null)
        {
            held.parent_grabber = null;
            held = null;
        }
        if (parent_grabber != null)
        {
            parent_grabber.held = null;
            parent_grabber = null;
        }
    }

    void Update()
    {
        // A confirm is used in the LateUpdate of the frame it was set in (PlayerSelectBox sets it
        // there itself; a drop sets it during Update and stamps the frame), so it is dropped here
        // on any later frame.
        if (cpu_click && clickFrame != Time.frameCount)
            cpu_click = false;

        bool cpu = JoystickManager.PlayerIsCPU(playerNum);
        // The hand rests while its player reads the moveset guide, whose pages the stick turns.
        bool reading = MoveSetGuide.inst != null && MoveSetGuide.inst.CurrentPlayer() == playerNum;

        // CPU hands are placed by their PlayerSelectBox or carried by a grabber, never steered.
        lean = 0f;
        if (cpu == false && parent_grabber == null && reading == false)
        {
            Vector2 stick = Controls.LStick(playerNum);
            if (stick.magnitude > 1f)
                stick = stick.normalized;
            Vector3 p = transform.position + (Vector3)(stick * Screen.height * SPEED * Time.deltaTime);
            p.x = Mathf.Clamp(p.x, -Screen.width / 2f, Screen.width / 2f);
            p.y = Mathf.Clamp(p.y, -Screen.height / 2f, Screen.height / 2f);
            transform.position = p;
            lean = -stick.x * MAX_TILT;
        }

        if (Controls.ButtonDown("Y", playerNum))
            help = true;

        // The held hand keeps the spot under the fingertip where it was grabbed.
        Vector3 tip = finger.transform.position;
        if (held != null)
            held.transform.position = tip + heldOffset;

        bool grab = cpu == false && Controls.ButtonDown("A", playerNum);
        if (grab && held != null)
        {
            held.parent_grabber = null;
            held.cpu_click = true;
            held.clickFrame = Time.frameCount;
            held = null;
            grab = false;
        }

        // Each hand writes itself into the highlighter list of every hand under its fingertip, so
        // the list agrees with the grab decided here in the same frame.
        foreach (Hand h in allHands)
        {
            if (h == this)
                continue;
            bool over = h.col.OverlapPoint(tip);
            if (over == false)
            {
                h.parent_highlighters.Remove(this);
                continue;
            }
            if (h.parent_highlighters.Contains(this) == false)
                h.parent_highlighters.Add(this);
            if (grab && h.parent_grabber == null && JoystickManager.PlayerIsCPU(h.playerNum))
            {
                h.parent_grabber = this;
                held = h;
                heldOffset = h.transform.position - tip;
                grab = false;
            }
        }
    }

    void LateUpdate()
    {
        // Controls under the fingertip set no_rotate during Update so the tilt cannot swing the
        // fingertip off them.
        if (no_rotate == false)
        {
            tilt = Mathf.Lerp(tilt, lean, Time.deltaTime * TILT_SPEED);
            transform.localRotation = Quaternion.Euler(0f, 0f, tilt);
        }
        no_rotate = false;
    }
}
