/*
 * Runs one player's fighter as a state machine (grounded, aerial, flailing, helpless, ledge grab,
 * down, respawn, prematch, dead) that drives a Rigidbody2D from controller or AI input. Each
 * Update runs DoUpdate in a fixed order: it carries the fighter with the ground, steps the AI,
 * drains or refills the shield, handles a manual LB flail and lockout, and then runs either the
 * per-state movement handler or the current ability coroutine. Abilities enter through
 * SetAbilityRtn and are stepped only by DoUpdate with MoveNext. Hit applies damage, knockback and
 * lockout, while the collision callbacks set GROUND_BELOW and the carried ground through Land.
 * CURRENT_UPDATE_FIGHTER names this fighter only while its Update, LateUpdate or FixedUpdate runs,
 * and ALL_FIGHTERS holds every started fighter so that a death can be reported to the others.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Besides its movement, the fighter exposes its collider, rigidbody, state queries and ability
/// slot to other components; as a CanHit target, its Hit returns false only while the fighter is
/// respawning.
/// </summary>
public class Fighter : MonoBehaviour, CanHit
{
    /// <summary>
    /// Player index used by every Controls query, by the CPU check and by the FFF.tags lookup.
    /// </summary>
    public int player = 1;
    public int skin;
    /// <summary>
    /// Knockback speed cap at zero damage. Hit adds MAX_LAUNCH_VELOCITY_ADDITION for each 100
    /// damage, so at 150 damage the cap is 50 + 20 * 1.5 = 80.
    /// </summary>
    public static readonly float MAX_LAUNCH_VELOCITY = 50f;
    public static readonly float MAX_LAUNCH_VELOCITY_ADDITION = 20f;
    public Color myColor = Color.cyan;
    MoveSet moveSet;
    /// <summary>
    /// Accumulated damage; it raises knockback power in Hit, grows with every unshielded hit and by
    /// 50 on a shield break, and Reset and Die set it back to zero.
    /// </summary>
    public float damage = 0f;
    public State currentState = State.Prematch;
    [HideInInspector]
    public bool ability_canGrabLedge;
    /// <summary>
    /// Shield fill, kept at or below 1. ShieldBreak sets it to -0.35, so regeneration has to climb
    /// back above zero before RB can raise a shield again.
    /// </summary>
    public float shieldAmount = 1f;
    public Ledge grabbed;
    /// <summary>
    /// Facing and intended motion. Control_MoveHorizontal overwrites it with its unclamped target
    /// speed, and LedgeGrabUpdate points it away from the ledge side; Right() reads its sign.
    /// </summary>
    public Vector2 direction = new Vector2(-1, 0);
    /// <summary>
    /// Seconds of lost control. While it is positive, DoUpdate skips normal movement, and TryGrab
    /// refuses ledges.
    /// </summary>
    public float lockoutTimer = 0f;
    public bool shielding = false;
    /// <summary>
    /// Power-shield window in seconds, set by RB and counted down while shielding; Hit checks it to
    /// choose a hard or a weak deflect.
    /// </summary>
    private float power_shield_t = 0f;
    public Vector2 shove;
    bool midairJumpRemaining = true;
    /// <summary>
    /// Seconds of continuous lockout so far, set back to zero on the first frame the lockout is
    /// over.
    /// </summary>
    private float time_locked_out;
    /// <summary>
    /// Lockout given by a manual LB flail. Each flail adds lb_lockoutAdd for the next one, and any
    /// frame with ground below resets it to lb_baselockout; in the air, three flails in a row give
    /// at least 0.25, 0.70 and 1.15 s.
    /// </summary>
    float lblockout = 0.25f;
    float lb_baselockout = 0.35f;
    float lb_lockoutAdd = 0.45f;
    /// <summary>
    /// Offset from the transform to the bottom-centre of the collider, computed in Awake; Ass and
    /// the land and jump effects use it.
    /// </summary>
    Vector2 ass = Vector3.zero;

    MoveStats stats = new MoveStats();
    Collider2D col;
    /// <summary>
    /// Set to 0.1 s by a jump off a ledge; while it is positive, LateUpdate keeps the fighter on
    /// the NoclipStageFighter layer.
    /// </summary>
    float noclip_stage_timer;
    public Collider2D Hitbox()
    {
        return col;
    }
    public Vector2 Ass()
    {
        return (Vector2)transform.position + ass;
    }

    [HideInInspector]
    public StatusDrawer statusDrawer;
    /// <summary>
    /// True when a collision has landed the fighter on ground. It is cleared by any vertical speed
    /// above 0.05, by a launching hit, and in the middle of TryJump, which sets it true again at
    /// its end.
    /// </summary>
    bool GROUND_BELOW = false;
    /// <summary>
    /// Seconds during which holding A keeps the vertical speed at stats.jump; TryJump fills it and
    /// releasing A empties it.
    /// </summary>
    float jumpHoldRemaining = 0f;
    /// <summary>
    /// Seconds of hovering still available after the rise; TryJump fills it from stats.floatTime.
    /// </summary>
    float floatRemaining = 0f;
    /// <summary>
    /// Respawn state countdown, starting at 4 s; Hit is ignored for the whole Respawn state.
    /// </summary>
    float spawnTimer = 0f;

    /// <summary>
    /// Horizontal speed carried into the air. AerialUpdate centres the stick target on it and
    /// widens the speed limit to it, while it decays toward zero.
    /// </summary>
    float lastGroundVelocity = 0f;


    public MoveStats GetMoveStats()
    {
        return stats;
    }

    /// <summary>
    /// Local offset of the point that hangs on a ledge. It comes from a LedgeGrab child if one
    /// exists, otherwise from the collider's extents; LedgeGrabUpdate subtracts it, mirrored, from
    /// the ledge position.
    /// </summary>
    Vector3 ledgeGrabPoint = Vector3.zero;


    [HideInInspector]
    public ModularAI ai;

    SpriteRenderer sr;
    Rigidbody2D rig;

    /// <summary>
    /// Static handle to the fighter whose Update, LateUpdate or FixedUpdate is running; it is null
    /// outside those calls.
    /// </summary>
    public static Fighter CURRENT_UPDATE_FIGHTER;

    [HideInInspector]
    public bool hiding;
    [HideInInspector]
    public Vector2 hiding_position_for_cam;
    public Rigidbody2D Rig()
    {
        return rig;
    }
    void Awake()
    {
        // The shared list is made once; fighters destroyed since (an earlier match) are dropped, so
        // fighters registered earlier in Start are kept when another fighter wakes later.
        if (ALL_FIGHTERS == null)
        {
            ALL_FIGHTERS = new List<Fighter>();
        }
        ALL_FIGHTERS.RemoveAll(f => f == null);
        rig = GetComponent<Rigidbody2D>();
        sr = GetComponentInChildren<SpriteRenderer>();
        // Collider offset minus half its world size, with x then zeroed, gives the bottom edge
        // below the pivot; offset (0, 0.5) with size (1, 2) gives (-0.5, -0.5), and after zeroing
        // x that becomes (0, -0.5).
        ass = GetComponent<Collider2D>().offset - (Vector2)GetComponent<Collider2D>().bounds.size / 2f;
        ass.x = 0f;
        col = GetComponent<Collider2D>();

        moveSet = GetComponent<MoveSet>();

        if (transform.Find("LedgeGrab") != null)
        {
            ledgeGrabPoint = transform.Find("LedgeGrab").transform.localPosition;
        }
        else
        {
            if (col != null)
            {
                // Without a LedgeGrab child, the point is the collider's upper-left corner moved
                // 0.05 further left; extents (0.5, 1) give (-0.55, 1).
                ledgeGrabPoint = new Vector2(-col.bounds.extents.x, col.bounds.extents.y) + new Vector2(-0.05f, 0);
            }
        }
    }
    /// <summary>
    /// Every started fighter. Awake creates the list and removes destroyed entries, and Die walks
    /// it to report the death.
    /// </summary>
    public static List<Fighter> ALL_FIGHTERS;
    void Start()
    {
        // Relies on some fighter's Awake having created the list before this Start runs.
        ALL_FIGHTERS.Add(this);
        FirstSpawn();

        // Creates a Shover object as a child placed at the fighter's origin.
        GameObject shover = GameObject.Instantiate(Resources.Load<GameObject>("Shover"));
        shover.transform.parent = transform;
        shover.transform.localPosition = Vector3.zero;

        // A CPU player gets its AI here; DoUpdate also creates it on demand if the player only
        // becomes CPU later.
        if (JoystickManager.PlayerIsCPU(player) && ai == null)
        {
            ai = new ModularAI();
            ai.parent = this;
            moveSet.InformAI();
        }

        // The floating tag is created only when this player's tag text is not empty.
        if (FFF.tags[player].Length > 0)
        {
            FTools.Create("FighterTag").GetComponent<FighterTag>().parent = this;
        }

    }
    /// <summary>
    /// The running move coroutine. DoUpdate advances it with MoveNext and clears it when it
    /// finishes; TryCancel, Reset and Die cancel it through MoveSet.
    /// </summary>
    IEnumerator currentAbility;
    /// <summary>
    /// When true, MoveUpdate is skipped and gravity is zeroed, so the running ability alone moves
    /// the body.
    /// </summary>
    bool ability_overrideMovement = false;
    public Vector2 PosForCam()
    {
        if (hiding)
        {
            return hiding_position_for_cam;
        }
        return transform.position;
    }
    /// <summary>
    /// Clears damage, velocity, lockout, carried speed, the ground flag and any running ability,
    /// but leaves currentState alone; Spawn and FirstSpawn set the state after calling it.
    /// </summary>
    public void Reset()
    {

        GROUND_BELOW = false;
        damage = 0f;
        GetComponent<MoveSet>().Reset();
        lockoutTimer = 0f;
        rig.velocity = Vector2.zero;
        if (currentAbility != null)
        {
            GetComponent<MoveSet>().CancelMove();
            currentAbility = null;
            ability_overrideMovement = false;
        }
        lastGroundVelocity = 0f;
    }
    /// <summary>
    /// Puts the fighter into Respawn for 4 s. RespawnUpdate lets it fly freely and ends that state
    /// early on an ability or an X, B or Y press.
    /// </summary>
    public void Spawn()
    {
        Reset();
        currentState = State.Respawn;
        spawnTimer = 4f;
    }
    public void FirstSpawn()
    {
        Reset();
        currentState = State.Prematch;
    }
    public enum State
    {
        Grounded, Aerial, Flailing, Helpless, Dead, Respawn, Prematch, LedgeGrab, Down
    }
    public bool Dead()
    {
        return currentState == State.Dead;
    }
    bool ability_cancelable = false;
    bool ability_canWhileLockedOut = false;

    public bool UsingAbility()
    {
        return currentAbility != null;
    }

    /// <summary>
    /// Since &amp;&amp; binds tighter than ||, the request is refused when the fighter is helpless,
    /// when it is locked out without canWhileLockedOut, or when it is shielding; it is also refused
    /// while another ability runs. The coroutine is only stored here and is stepped later by
    /// DoUpdate.
    /// </summary>
    public bool SetAbilityRtn(IEnumerator ability, bool overrideMovement = false, bool cancelable = false, bool canWhileLockedOut = false)
    {
        if (Helpless() || lockoutTimer > 0f && !canWhileLockedOut || shielding)
        {
            return false;
        }
        if (currentAbility != null)
        {
            return false;
        }
        currentAbility = ability;
        ability_overrideMovement = overrideMovement;
        ability_cancelable = cancelable;
        ability_canWhileLockedOut = canWhileLockedOut;
        return true;
    }
    /// <summary>
    /// With becauseLockout false, cancelling is refused while helpless or locked out. DoUpdate
    /// passes true when a lockout begins, which skips those checks. Only abilities registered as
    /// cancelable are ever cancelled.
    /// </summary>
    public bool TryCancel(bool becauseLockout = false)
    {
        if (!becauseLockout)
        {
            if (Helpless() || lockoutTimer > 0f)
            {
                return false;
            }
        }
        if (ability_cancelable)
        {
            if (currentAbility != null)
            {
                GetComponent<MoveSet>().CancelMove();
                currentAbility = null;
                return true;
            }
        }
        return false;

    }
    /// <summary>
    /// Sweeps a circle of radius 1 straight down for dist units (200 by default) against the stage
    /// mask, starting radius units to the left or right of the fighter, and reports whether it hit
    /// anything; with left set and radius 0.5, the cast starts at x - 0.5.
    /// </summary>
    public bool CheckGround(bool left, float radius, float dist = 200f)
    {
        float xval = radius;
        if (left)
        {
            xval = -xval;
        }
        Vector2 start = transform.position + new Vector3(xval, 0, 0);
        Vector2 end = start + Vector2.down * dist;

        if (Physics2D.CircleCast(start, 1f, end - start, (end - start).magnitude, FTools.StageMask()).collider != null)
        {
            return true;
        }
        return false;
    }


    public bool HasAnotherJump()
    {
        return midairJumpRemaining;
    }
    public float JumpHoldRemaining()
    {
        return jumpHoldRemaining;
    }

    public IEnumerator GetCurrentAbility()
    {
        return currentAbility;
    }
    /// <summary>
    /// Gives an empty string when no ability runs; otherwise it gives whatever MoveSet recorded as
    /// the last ability.
    /// </summary>
    public string GetCurrentAbilityButton()
    {
        if (currentAbility == null)
        {
            return string.Empty;
        }
        return moveSet.LastAbility();
    }
    public void BeginOverridingMovement(bool b)
    {
        ability_overrideMovement = b;
    }

    public bool ManuallyFlailing()
    {
        return manually_flailing;
    }


    void Update()
    {
        // Setting the static around DoUpdate lets code called during this fighter's update find it
        // without a reference being passed.
        CURRENT_UPDATE_FIGHTER = this;
        DoUpdate();
        CURRENT_UPDATE_FIGHTER = null;
    }
    void DoUpdate()
    {
        if (FFF.PAUSE)
        {
            return;
        }
        // While FFF.PREMATCH is set, nothing below runs, so PrematchUpdate is reached only after
        // the flag clears, and it then moves the fighter to Grounded.
        if (FFF.PREMATCH)
        {
            return;
        }
        if (!GROUND_BELOW)
        {
            current_ground = null;
        }
        else
        {
            lblockout = lb_baselockout;
        }
        if (current_ground == null)
        {
            current_ground_col = null;
        }

        // Ground carry: when standing on the same ground as last frame, the fighter moves by that
        // ground's displacement, and ground_velocity records it as a speed; a platform that moved
        // 0.1 in a 0.02 s frame gives 5 units/s, which TryJump later adds to the jump. On the
        // first frame on new ground, only the ground is recorded.
        if (currentState == State.Grounded)
        {
            if (!shielding)
            {
                power_shield_t = 0f;
            }
            if (current_ground != prev_ground)
            {
                prev_ground = current_ground;
            }
            else
            {
                if (current_ground != null)
                {
                    Vector3 d = current_ground.position - prev_ground_pos;
                    d.z = 0;
                    transform.position += d;
                    ground_velocity = d / Time.deltaTime;
                }
            }

            if (current_ground != null)
            {
                prev_ground_pos = current_ground.position;
            }
        }
        else
        {
            // Any state other than Grounded clears the carry, so the next landing starts afresh.
            ground_velocity = Vector2.zero;
            prev_ground = null;
        }
        // Ground bookkeeping still runs for a dead fighter, although Die also deactivates the
        // object.
        if (currentState == State.Dead)
        {
            return;
        }
        if (JoystickManager.PlayerIsCPU(player))
        {
            if (ai == null)
            {
                ai = new ModularAI();
                ai.parent = this;
                moveSet.InformAI();
            }
            // The AI runs before the input-driven code below, within the same frame.
            ai.DoUpdate();
        }


        if (shielding)
        {
            // A shield survives only in the Grounded, Aerial and Flailing states.
            if (currentState != State.Grounded && currentState != State.Aerial && currentState != State.Flailing)
            {
                shielding = false;
            }
        }

        // The shield drains at stats.shieldDrain per second while held and refills 1.5 times as
        // fast; with a drain of 0.2, a full shield lasts 5 s and refills from zero in about 3.3 s.
        // Draining past zero triggers ShieldBreak.
        if (shielding)
        {
            shieldAmount -= Time.deltaTime * stats.shieldDrain;
            if (shieldAmount < 0f)
            {
                shieldAmount = 0f;
                ShieldBreak();
            }
        }
        else
        {
            shieldAmount += Time.deltaTime * stats.shieldDrain * 1.5f;
            if (shieldAmount > 1f)
            {
                shieldAmount = 1;
            }
        }

        // Manual flail: LB with no running ability and no MoveSet override enters Flailing, raises
        // the lockout to at least lblockout, grows lblockout, and adds four times the stick to the
        // velocity.
        if (manually_flailing == false)
        {
            if (currentAbility == null)
            {
                if (moveSet.lb_override == false)
                {
                    if (Controls.ButtonDown("LB", player))
                    {
                        manually_flailing = true;
                        currentState = State.Flailing;
                        if (lockoutTimer < lblockout)
                        {
                            lockoutTimer = lblockout;
                        }
                        lblockout += lb_lockoutAdd;
                        rig.velocity += Controls.LStick(player) * 4f;
                    }
                }
            }
        }
        if (currentState != State.Flailing)
        {
            manually_flailing = false;
        }

        // Runs before the lockout and movement code, so GROUND_BELOW already reflects this frame's
        // vertical speed.
        PhysicsStateUpdate();

        lockoutTimer -= Time.deltaTime;
        if (lockoutTimer <= 0)
        { time_locked_out = 0f; }
        else
        {
            time_locked_out += Time.deltaTime;
        }

        // With ground below, the remaining lockout is capped at 0.5 s.
        if (GROUND_BELOW && lockoutTimer > 0.5f)
        {
            lockoutTimer = 0.5f;
        }
        // While locked out, a cancelable ability that may not run during lockout is cancelled; any
        // other ability keeps being stepped. Gravity drops to 0.45 of normal, drift is limited to
        // a quarter of aerial speed, any ledge is let go, and the frame ends here, so neither
        // MoveUpdate nor the later ability step runs.
        if (lockoutTimer > 0f)
        {
            if (!ability_canWhileLockedOut && ability_cancelable)
            {
                TryCancel(true);
            }
            else
            {
                if (currentAbility != null)
                {
                    if (!currentAbility.MoveNext())
                    {
                        currentAbility = null;
                        ability_overrideMovement = false;
                        if (currentState != State.Helpless && currentState != State.Flailing)
                        {
                            if (GROUND_BELOW)
                            {
                                currentState = State.Grounded;
                            }
                            else
                            {
                                currentState = State.Aerial;
                            }
                        }
                    }

                }

            }
            rig.gravityScale = stats.gravity * 0.45f;
            Control_MoveHorizontal(stats.aerialDash * 0.25f, stats.dash_acceleration * 0.7f);

            if (currentState == State.LedgeGrab)
            {
                grabbed = null;
                currentState = State.Aerial;
            }
            return;
        }
        else
        {
            // Clamps the negative remainder left by the countdown back to zero.
            lockoutTimer = 0f;
        }

        // A MoveSet can take over entirely; everything after the lockout handling is then skipped.
        if (moveSet.remove_fighter_control)
        {
            return;
        }

        // Kinematic mode is turned back off every frame; only the LedgeGrab case turns it on.
        rig.isKinematic = false;
        // Gravity multipliers by state: 0 on a ledge or while respawning, 0.35 while flailing, 0.7
        // while helpless, 1 otherwise; with stats.gravity 3, flailing gives 1.05. The handlers
        // called later may change the scale again within the same frame.
        switch (currentState)
        {
            case State.LedgeGrab:
                rig.gravityScale = stats.gravity * 0f;
                rig.isKinematic = true;
                break;
            case State.Flailing:
                rig.gravityScale = stats.gravity * 0.35f;
                break;
            case State.Helpless:
                rig.gravityScale = stats.gravity * 0.7f;
                break;
            case State.Prematch: rig.gravityScale = stats.gravity * 1f; break;
            case State.Respawn: rig.gravityScale = stats.gravity * 0f; break;
            default:
                rig.gravityScale = stats.gravity * 1f;
                break;
        }

        // Starting an ability from Flailing or Down returns the fighter to Aerial or Grounded.
        if (currentState == State.Flailing)
        {
            if (currentAbility != null)
            {
                currentState = State.Aerial;
            }
        }
        if (currentState == State.Down)
        {
            if (currentAbility != null)
            {
                currentState = State.Grounded;
            }
        }

        if (currentAbility == null || !ability_overrideMovement)
        {
            MoveUpdate();
        }
        else
        {
            rig.gravityScale = stats.gravity * 0f;
        }

        // When the ability finishes, the fighter returns to Grounded or Aerial according to
        // GROUND_BELOW, unless it is now Helpless or Flailing. While the ability overrides
        // movement, the carried ground speed is dropped, so no old momentum resumes when it ends.
        if (currentAbility != null)
        {
            if (!currentAbility.MoveNext())
            {
                currentAbility = null;
                ability_overrideMovement = false;
                if (currentState != State.Helpless && currentState != State.Flailing)
                {
                    if (GROUND_BELOW)
                    {
                        currentState = State.Grounded;
                    }
                    else
                    {
                        currentState = State.Aerial;
                    }
                }
            }
            else
            {
                if (ability_overrideMovement)
                {
                    lastGroundVelocity = 0f;
                }
            }
        }



    }

    private void LateUpdate()
    {
        CURRENT_UPDATE_FIGHTER = this;
        DoLateUpdate();
        CURRENT_UPDATE_FIGHTER = null;
    }
    private void DoLateUpdate()
    {
        if (FFF.PAUSE)
        {
            return;
        }

        // Layer choice: NoclipStageFighter while the ledge-jump timer runs; otherwise
        // PassThroughFighter while rising faster than 0.05, or, with no ability running, while A
        // is held or the stick is pushed below -0.8; otherwise Fighter.
        if (noclip_stage_timer > 0f)
        {
            noclip_stage_timer -= Time.deltaTime;
            gameObject.layer = LayerMask.NameToLayer("NoclipStageFighter");
        }
        else
        {
            if (rig.velocity.y > 0.05f || (currentAbility == null && (Controls.ButtonHold("A", player) || Controls.LStick(player).y < -0.8f)))
            {
                gameObject.layer = LayerMask.NameToLayer("PassThroughFighter");
            }
            else
            {
                gameObject.layer = LayerMask.NameToLayer("Fighter");
            }
        }

    }
    /// <summary>
    /// Vertical speed above 0.05 in either direction means the fighter is not standing; only the
    /// collision callbacks set the flag back to true.
    /// </summary>
    void PhysicsStateUpdate()
    {
        if (Mathf.Abs(rig.velocity.y) > 0.05f)
        {
            GROUND_BELOW = false;
        }
    }

    public void ResetGravityScale()
    {
        // The normal scale, as the default state sets it each frame.
        rig.gravityScale = stats.gravity * 1f;
    }


    /// <summary>
    /// Chooses the handler for the current state; Dead has no case, and DoUpdate returns for it
    /// earlier anyway.
    /// </summary>
    void MoveUpdate()
    {
        switch (currentState)
        {
            case State.LedgeGrab:
                LedgeGrabUpdate();
                break;
            case State.Respawn:
                RespawnUpdate();
                break;
            case State.Flailing:
                FlailingUpdate();
                break;
            case State.Helpless:
                HelplessUpdate();
                break;
            case State.Grounded:
                GroundUpdate();
                break;
            case State.Down:
                DownUpdate();
                break;
            case State.Aerial:
                AerialUpdate();
                break;
            case State.Prematch:
                PrematchUpdate();
                break;
        }
    }



    /// <summary>
    /// Free flight at up to 15 units/s on both axes. The state ends when the timer runs out or on
    /// an ability, X, B or Y.
    /// </summary>
    void RespawnUpdate()
    {
        Control_MoveHorizontal(15f, stats.dash_acceleration * 1.3f);
        Control_MoveVertical(15f, 50f);
        spawnTimer -= Time.deltaTime;
        if (spawnTimer <= 0f || currentAbility != null || Controls.ButtonDown("X", player) || Controls.ButtonDown("B", player) || Controls.ButtonDown("Y", player))
        {
            spawnTimer = 0f;
            currentState = State.Aerial;
        }
    }
    void FlailingUpdate()
    {

        // A flailing fighter counts as landed only when it touches ground while moving vertically
        // slower than 20.
        if (GROUND_BELOW)
        {
            float yv = rig.velocity.y;
            if (Mathf.Abs(yv) < 20f)
            {
                currentState = State.Grounded;
            }
        }

        // Air shield: RB freezes velocity and gravity. The fighter hangs there while RB is held,
        // for at most 0.2 s; then shielding ends, the fighter becomes helpless if it is airborne,
        // and the gravity scale is set to 1 until DoUpdate sets it again on the next frame.
        if (moveSet.rb_override == false && Controls.ButtonDown("RB", player) && shieldAmount > 0f)
        {
            power_shield_t = 0.2f;
            shielding = true;
            aerialshieldv = Vector2.zero;
            rig.velocity = aerialshieldv;
            rig.gravityScale = 0f;
            return;
        }
        if (shielding)
        {
            if (power_shield_t > 0f)
            {
                rig.velocity = aerialshieldv;
                rig.gravityScale = 0;
                power_shield_t -= Time.deltaTime;
                if (!Controls.ButtonHold("RB", player) || power_shield_t <= 0f)
                {
                    shielding = false;
                    MakeHelpless();
                    rig.gravityScale = 1f;
                    rig.velocity = Vector2.zero;
                }
                else
                {
                    return;
                }
            }
        }

        if (Controls.ButtonDown("A", player))
        {
            TryJump();
        }
        // Drift is allowed at 85% of aerial speed.
        Control_MoveHorizontal(stats.aerialDash * 0.85f, stats.dash_acceleration);
    }
    /// <summary>
    /// Only 30% aerial drift, with no jump or shield. The state ends on landing, on a hit (Hit
    /// turns Helpless into Aerial), or through RemoveHelpless.
    /// </summary>
    void HelplessUpdate()
    {
        if (GROUND_BELOW)
        {
            currentState = State.Grounded;
        }
        Control_MoveHorizontal(stats.aerialDash * 0.3f, stats.dash_acceleration * 1.3f);
    }
    /// <summary>
    /// A running ability, LB, or losing the ledge lets go. Otherwise the fighter faces away from
    /// the ledge side, is pinned so that its grab point sits on the ledge, gets its midair jump
    /// back, jumps on A, and drops when the stick goes below -0.8.
    /// </summary>
    void LedgeGrabUpdate()
    {
        if (currentAbility != null)
        {
            grabbed = null;
            currentState = State.Aerial;
        }
        if (grabbed == null)
        {
            currentState = State.Aerial;
        }
        rig.velocity = Vector2.zero;
        if (moveSet.lb_override == false)
        {
            if (Controls.ButtonAtAll("LB", player))
            {
                currentState = State.Aerial;
                grabbed = null;
            }
        }
        if (grabbed != null)
        {
            if (grabbed.rightSide)
            {
                direction = Vector2.left;
                sr.flipX = false;
            }
            else
            {
                direction = Vector2.right;
                sr.flipX = true;
            }
        }
        else
        {
            return;
        }


        // The grab point is mirrored when the sprite is flipped. For a point of (-0.55, 1) on a
        // left-side ledge (rightSide false, so flipX is set), the fighter sits at the ledge
        // position minus (0.55, 1).
        Vector2 flippedLedgePoint = ledgeGrabPoint;
        if (sr.flipX)
            flippedLedgePoint.x = -flippedLedgePoint.x;

        transform.position = grabbed.transform.position - (Vector3)flippedLedgePoint;
        midairJumpRemaining = true;
        if (Controls.ButtonDown("A", player))
        {
            lastGroundVelocity = 0f;
            TryJump();
        }
        else if (Controls.LStick(player).y < -0.8f)
        {
            currentState = State.Aerial;
            grabbed = null;
        }
    }
    /// <summary>
    /// Ground shield: RB costs 0.1 shield, opens a 0.3 s power-shield window, and holds the fighter
    /// while RB is held. Otherwise the fighter runs at stats.dash with acceleration 800, and its
    /// horizontal speed is recorded for carrying into a jump.
    /// </summary>
    void GroundUpdate()
    {
        if (!GROUND_BELOW)
        {
            currentState = State.Aerial;
        }
        midairJumpRemaining = true;
        if (moveSet.rb_override == false)
        {
            if (Controls.ButtonDown("RB", player))
            {
                if (shieldAmount > 0f)
                {
                    shielding = true;
                    power_shield_t = 0.3f;
                    shieldAmount -= 0.1f;
                    return;
                }
            }
        }
        if (shielding)
        {
            power_shield_t -= Time.deltaTime;
            if (!Controls.ButtonHold("RB", player))
            {
                shielding = false;
            }
            else
            {
                return;
            }
        }
        shielding = false;
        Control_MoveHorizontal(stats.dash, 800f);
        lastGroundVelocity = rig.velocity.x;
        if (Controls.ButtonDown("A", player))
        {
            TryJump();
        }


    }
    /// <summary>
    /// Down allows only a jump, which is always available because the midair jump is restored every
    /// frame.
    /// </summary>
    void DownUpdate()
    {
        midairJumpRemaining = true;
        if (Controls.ButtonDown("A", player))
        {
            TryJump();
        }
    }
    /// <summary>
    /// Landing, the air shield (the same as in FlailingUpdate), jumping, momentum-centred drift,
    /// jump hold, floating and fast fall.
    /// </summary>
    void AerialUpdate()
    {
        if (GROUND_BELOW)
        {
            currentState = State.Grounded;
        }
        if (moveSet.rb_override == false)
        {
            if (Controls.ButtonDown("RB", player))
            {

                if (shieldAmount > 0f)
                {
                    power_shield_t = 0.2f;
                    shielding = true;
                    aerialshieldv = Vector2.zero;
                    rig.velocity = aerialshieldv;
                    rig.gravityScale = 0f;
                    return;
                }
            }

        }


        if (shielding)
        {
            if (power_shield_t > 0f)
            {
                rig.velocity = aerialshieldv;
                rig.gravityScale = 0f;
                power_shield_t -= Time.deltaTime;
                if (!Controls.ButtonHold("RB", player) || power_shield_t <= 0f)
                {
                    shielding = false;
                    MakeHelpless();
                    rig.gravityScale = 1f;
                    rig.velocity = Vector2.zero;
                }
                else
                {
                    return;
                }

            }
        }
        shielding = false;
        if (Controls.ButtonDown("A", player))
        {
            TryJump();
        }
        // The target is centred on the carried speed, and the limit is the larger of aerialDash
        // and its magnitude. With aerialDash 8 and carried speed 12: a full right stick gives 24,
        // clamped to 12; a full left stick gives 12 - 12 = 0; no stick gives 12.
        Control_MoveHorizontal(Mathf.Max(stats.aerialDash, Mathf.Abs(lastGroundVelocity)), stats.dash_acceleration, lastGroundVelocity);
        // Carried speed decays at 20 units/s, so 12 is gone after 0.6 s.
        lastGroundVelocity = FTools.FloatMoveToward(lastGroundVelocity, 0, Time.deltaTime * 20f);
        // While A is held, the fighter first rises at stats.jump until the jump hold runs out.
        // Floating then starts once the rise drops below 0.05 (or at once if preFloat is false);
        // it drops the carried speed, fixes or stick-steers the vertical speed through
        // float_upDown, and zeroes gravity until floatRemaining runs out.
        if (Controls.ButtonHold("A", player))
        {
            if (jumpHoldRemaining > 0f)
            {
                preFloat = true;
                jumpHoldRemaining -= Time.deltaTime;
                SetYV(stats.jump);
                return;
            }
            else
            {
                if (floatRemaining > 0f)
                {
                    if (rig.velocity.y < 0.05f || !preFloat)
                    {
                        preFloat = false;
                        lastGroundVelocity = 0f;
                        Control_MoveHorizontal(stats.aerialDash, stats.dash_acceleration * 1.3f, lastGroundVelocity);
                        floatRemaining -= Time.deltaTime;
                        if (stats.float_upDown == 0f)
                        {
                            SetYV(0f);
                        }
                        else
                        {
                            Control_MoveVertical(stats.float_upDown, 50f);
                        }
                        rig.gravityScale = stats.gravity * 0f;
                        return;
                    }
                }
            }
        }
        else
        {
            // Releasing A ends the jump hold for this jump and allows a fast fall.
            jumpHoldRemaining = 0f;
            Control_MoveFastFall();
        }
    }
    void PrematchUpdate()
    {
        if (FFF.PREMATCH == false)
        {
            currentState = State.Grounded;
        }
    }

    /// <summary>
    /// True from a jump until floating begins; while it is true, a float may start only once
    /// vertical speed is below 0.05.
    /// </summary>
    bool preFloat = true;

    Vector2 aerialshieldv = Vector2.zero;

    /// <summary>
    /// A jump is allowed when grounded, on a ledge, or while the midair jump remains. It refills
    /// the hold and float timers and adds the carried ground velocity (zeroed first if
    /// FTools.BadVector3 rejects it) to both the velocity and the carried speed.
    /// </summary>
    void TryJump()
    {
        if (currentState == State.Grounded || midairJumpRemaining || currentState == State.LedgeGrab)
        {
            jumpHoldRemaining = stats.jumpHold;
            floatRemaining = stats.floatTime;

            preFloat = true;
            grabbed = null;
            if (FTools.BadVector3(ground_velocity))
            {
                ground_velocity = Vector2.zero;
            }
            lastGroundVelocity += ground_velocity.x;
            Debug.Log(ground_velocity);
            rig.velocity += ground_velocity;
            GROUND_BELOW = false;
            // Midair jump: horizontal speed becomes the average of the stick target and the
            // current speed (stick 1, aerialDash 8, speed -4 gives 2), and the midair jump is used
            // up. A multiplier of 0 sets no vertical speed and cancels the jump hold.
            if (currentState != State.Grounded && currentState != State.Down && currentState != State.LedgeGrab)
            {
                float x = Controls.LStick(player).x * stats.aerialDash * 1f;
                lastGroundVelocity = (x + rig.velocity.x) * 0.5f;
                SetXV(lastGroundVelocity);
                midairJumpRemaining = false;
                moveSet.Jump(true);
                Debug.Log(stats.midair_jump_multiplier);
                if (stats.midair_jump_multiplier != 0)
                {
                    SetYV(stats.jump * stats.midair_jump_multiplier);
                }
                else
                {
                    jumpHoldRemaining = 0;
                }
            }
            else
            {
                SetYV(stats.jump);
                moveSet.Jump(false);
            }
            // Jumping off a ledge briefly lets the fighter pass through the stage.
            if (currentState == State.LedgeGrab)
            {
                noclip_stage_timer = 0.1f;
            }
            currentState = State.Aerial;
            // Left true here; PhysicsStateUpdate clears it on the next DoUpdate once vertical
            // speed exceeds 0.05.
            GROUND_BELOW = true;
            GameObject g = FTools.Create("Effects/Land");
            g.transform.position = transform.position + (Vector3)ass;
        }
    }

    /// <summary>
    /// Holds only one ledge at a time, and only from Aerial or Helpless with no ability and no
    /// lockout. It snaps the body to the ledge origin; LedgeGrabUpdate then offsets it by the grab
    /// point.
    /// </summary>
    public bool TryGrab(Ledge l)
    {
        if (grabbed != null)
        {
            return false;
        }
        if (currentState == State.Aerial || currentState == State.Helpless)
        {
            if (currentAbility == null)
            {
                if (lockoutTimer <= 0f)
                {
                    grabbed = l;
                    currentState = State.LedgeGrab;
                    rig.MovePosition(l.transform.position);
                    FTools.PlaySound("grab0");

                    GameObject g = FTools.Create("Effects/Grab");

                    g.transform.position = l.transform.position;

                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Tells this fighter's MoveSet and every other non-null fighter, cancels any ability, clears
    /// damage, deactivates the object, marks the fighter Dead, and finally passes it to FFF.Death.
    /// </summary>
    public void Die()
    {
        moveSet.Die();
        for (int i = 0; i < ALL_FIGHTERS.Count; i++)
        {
            if (ALL_FIGHTERS[i] != null && ALL_FIGHTERS[i] != this)
            {
                ALL_FIGHTERS[i].ReportDeath(this);
            }
        }
        timeDead = 0;
        if (currentAbility != null)
        {
            GetComponent<MoveSet>().CancelMove();
        }
        damage = 0f;
        gameObject.SetActive(false);
        currentState = State.Dead;
        FFF.Death(this);
    }

    /// <summary>
    /// Set to zero by Die.
    /// </summary>
    public float timeDead = 0f;



    public void ReportDeath(Fighter other)
    {
        moveSet.ReportDeath(other);
    }


    /// <summary>
    /// The stick magnitude is rounded up to quarter steps (0.3 becomes 0.5, 0.76 becomes 1, 0 stays
    /// 0) and scaled by max. The target is median plus that value, clamped to plus or minus max.
    /// With acc, the current speed moves toward the target by acc times the frame time.
    /// </summary>
    public void Control_MoveHorizontal(float max, float acc = -1f, float median = 0f)//-1 = instantaneous
    {
        float x = Controls.LStick(player).x;
        x = Mathf.Abs(x);
        x = Mathf.Ceil(x * 4) / 4;
        if (Controls.LStick(player).x < 0)
        {
            x = -x;
        }
        x *= max;
        direction = new Vector2(median + x, 0);

        float toGet = median + x;
        toGet = Mathf.Clamp(toGet, -max, max);
        if (acc < 0f)
        {
            SetXV(toGet);
        }
        else
        {
            SetXV(FTools.FloatMoveToward(rig.velocity.x, toGet, acc * Time.deltaTime));
        }
    }
    /// <summary>
    /// Uses the same quarter-step rounding as the horizontal version, with no median and no clamp.
    /// </summary>
    public void Control_MoveVertical(float max, float acc = -1f)//-1 = instantaneous
    {
        float y = Controls.LStick(player).y;
        y = Mathf.Abs(y);
        y = Mathf.Ceil(y * 4) / 4;

        if (Controls.LStick(player).y < 0)
        {
            y = -y;
        }
        if (acc < 0f)
        {
            SetYV(y * max);
        }
        else
        {
            SetYV(FTools.FloatMoveToward(rig.velocity.y, y * max, acc * Time.deltaTime));
        }
    }
    /// <summary>
    /// Pushing the stick down adds up to twice this frame's gravity scale (a full down stick
    /// triples it). DoUpdate resets the scale every frame, so the boost does not build up.
    /// </summary>
    public void Control_MoveFastFall()
    {
        float baseGravity = rig.gravityScale;
        float a = Controls.LStick(player).y;

        if (a < 0)
        {
            if (stats.canFastFall)
            {
                a = -a;
                a = Mathf.Clamp(a, 0f, 1f);
                rig.gravityScale += baseGravity * a * 2f;
            }
        }
    }

    /// <summary>
    /// Direction blends the hit's own direction with the line from the hit to the fighter by
    /// radialPortion. Power uses the damage taken before this hit: power 10, basePowerMult 1,
    /// scaling 0.5 and damage 80 give 10 * (1 + 0.4) = 14.
    /// </summary>
    public bool Hit(Hit h)
    {
        if (currentState == State.Respawn)
        {
            return false;
        }

        Vector2 dir = h.direction.normalized * (1f - h.radialPortion);
        dir += ((Vector2)transform.position - (Vector2)h.transform.position).normalized * h.radialPortion;
        float power = h.power * (h.basePowerMult + h.scaling * (damage / 100f));
        if (shielding && shieldAmount > 0f)
        {
            // Only a ground shield loses fill: damage * 0.7 / shieldHealth, so 10 damage with
            // shieldHealth 50 costs 0.14. Air and flailing shields lose nothing.
            if (currentState != State.Aerial && currentState != State.Flailing)
            {
                shieldAmount -= h.damage * 0.7f / stats.shieldHealth;
            }
            if (shieldAmount <= 0f)
            {
                ShieldBreak(dir);
                shielding = false;
            }

            statusDrawer.ShieldHit();

            // Impact effects appear halfway between the fighter and the hit, 0.1 below the
            // fighter's z.
            Vector3 halves = ((Vector2)transform.position + (Vector2)h.transform.position) / 2f;
            halves.z = transform.position.z - 0.1f;
            GameObject.Instantiate(Resources.Load<GameObject>("Effects/SmallHit"), halves, Quaternion.identity);
            GameObject.Instantiate(Resources.Load<GameObject>("Effects/SmallHit"), transform.position + new Vector3(0f, 0f, -0.2f), Quaternion.identity);
            MainCameraPivot.shake = h.damage * 0.0012f + 0.1f;

            FTools.PlaySound("shield0");
            FTools.PlaySound("absorb");

            // A hit within the first 0.3 s of a ground shield (or during an air shield, which ends
            // when power_shield_t runs out) is power-shielded: a hard deflect that also refills the
            // shield to full. Later hits on a held ground shield are deflected weakly.
            if (power_shield_t >= 0f)
            {
                h.ShieldDeflect(false, this);
                power_shield_t = 0.2f;
                shieldAmount = 1f;
            }
            else
            {
                h.ShieldDeflect(true, this);
            }

            return true;
        }
        // Damage is added after power is computed, so it only affects later hits and this hit's
        // speed cap.
        damage += h.damage * stats.hurt_multiplier;
        FTools.PlaySound("hit" + Random.Range(1, 4));
        if (GROUND_BELOW)
        {
            // A grounded fighter is lifted by 0.04 + 0.003 * power before the launch, which is
            // 0.082 at power 14.
            rig.MovePosition(rig.position + Vector2.up * (0.04f + power * 0.003f));
        }
        // Launch speed is power * 4.5 * throw_multiplier along dir; at power 14 and multiplier 1
        // that is 63 for a unit-length dir, under the cap of 68 at 90 damage.
        rig.velocity = dir * power * 4.5f * stats.throw_multiplier;
        MainCameraPivot.shake = Mathf.Sqrt(power) * 0.1f;
        float maxLaunchVelocity = Fighter.MAX_LAUNCH_VELOCITY + Fighter.MAX_LAUNCH_VELOCITY_ADDITION * (damage / 100f);
        if (rig.velocity.magnitude > maxLaunchVelocity)
        {
            rig.velocity = rig.velocity.normalized * maxLaunchVelocity;
        }

        // Lockout is power * 1.4 * throw_multiplier / 17, capped at 1.3 s; power 14 gives about
        // 1.15 s. Above 0.5 s, which takes power above about 6.07 at multiplier 1, the fighter
        // goes to Flailing; a smaller positive lockout gives Aerial.
        lockoutTimer = (power * 1.4f) * stats.throw_multiplier / 17f;
        lockoutTimer = Mathf.Min(lockoutTimer, 1.3f);
        // Screen freeze is 0.0105 * power, capped at 0.85 s; power 14 freezes for 0.147 s.
        float ff = 0.15f * power * 0.07f;
        ff = Mathf.Min(ff, 0.85f);
        FFF.ScreenFreeze(ff);
        // Hits above power 5 add an impact effect aligned with dir and scaled by power / 10.
        if (power > 5f)
        {
            GameObject g = FTools.Create("Effects/GreatImpact");
            g.transform.position = (transform.position + h.transform.position) / 2f;
            g.transform.up = dir;
            g.transform.localScale *= (power / 10f);
        }
        manually_flailing = false;
        Vector3 half = ((Vector2)transform.position + (Vector2)h.transform.position) / 2f;
        half.z = transform.position.z - 0.1f;
        GameObject.Instantiate(Resources.Load<GameObject>("Effects/MediumHit"), half, Quaternion.identity);
        if (currentState == State.Helpless)
        {
            currentState = State.Aerial;
        }
        if (lockoutTimer > 0.5f)
        {
            currentState = State.Flailing;
            GROUND_BELOW = false;
        }
        else if (lockoutTimer > 0f)
        {
            currentState = State.Aerial;
            GROUND_BELOW = false;

        }
        return true;
    }

    bool manually_flailing = false;
    /// <summary>
    /// Extra velocity that the next SetXV or SetYV adds on its axis, zeroing that axis once used.
    /// </summary>
    Vector2 overlap_add;
    void FixedUpdate()
    {
        CURRENT_UPDATE_FIGHTER = this;
        DoFixedUpdate();
        CURRENT_UPDATE_FIGHTER = null;
    }
    void DoFixedUpdate()
    {

    }
    /// <summary>
    /// Sets the shield to -0.35, ends shielding, adds 50 damage, then creates a ShieldBreakHit
    /// within 0.5 of the fighter and applies it through Hit. Since shielding is already off, the
    /// hit takes the unshielded path with the raised damage. The direction is zero by default, as
    /// when the shield drains out.
    /// </summary>
    void ShieldBreak(Vector2 direction = new Vector2())
    {
        shieldAmount = -0.35f;
        shielding = false;
        damage += 50f;
        Hit h = FTools.Create("ShieldBreakHit").GetComponent<Hit>();
        h.transform.position = transform.position + (Vector3)(Random.insideUnitCircle * 0.5f);
        h.direction = direction;
        h.radialPortion = 0f;
        Hit(h);
        h.enabled = false;

    }
    void SetXV(float xv)
    {
        rig.velocity = new Vector2(xv + overlap_add.x, rig.velocity.y);
        overlap_add.x = 0f;
    }
    void SetYV(float yv)
    {
        rig.velocity = new Vector2(rig.velocity.x, yv + overlap_add.y);
        overlap_add.y = 0f;
    }

    public SpriteRenderer Sprite()
    {
        return sr;
    }
    public bool Right()
    {
        return direction.x > 0f;
    }
    /// <summary>
    /// Down counts as grounded here, unlike the state checks elsewhere.
    /// </summary>
    public bool Grounded()
    {
        return currentState == State.Grounded || currentState == State.Down;
    }

    public bool TouchingGround()
    {
        return GROUND_BELOW;
    }
    /// <summary>
    /// Only an airborne fighter becomes helpless.
    /// </summary>
    public void MakeHelpless()
    {
        if (GROUND_BELOW == false)
        {
            currentState = State.Helpless;
        }
    }
    public bool Helpless()
    {
        return currentState == State.Helpless;
    }
    public bool Flailing()
    {
        return currentState == State.Flailing;
    }

    Transform current_ground;
    Collider2D current_ground_col;
    Transform prev_ground;
    Vector3 prev_ground_pos = Vector3.zero;
    public Collider2D GetCurrentGround()
    {
        return current_ground_col;
    }

    Vector2 ground_velocity = Vector2.zero;
    /// <summary>
    /// On first contact, a flailing fighter nearly at rest vertically bounces. Floor-like contact
    /// (averaged normal y above 0.6) with horizontal relative speed under 10 becomes Down with an
    /// upward pop of 10. Otherwise velocity becomes the other body's velocity minus the tangential
    /// relative velocity plus the normal part scaled by 0.5 on floors or 0.75 on walls.
    /// </summary>
    void Touch(Collision2D col, bool firstHit)
    {
        if (firstHit && Flailing())
        {
            if (Mathf.Abs(rig.velocity.y) < 1f)
            {
                Vector2 normal = AverageNormal(col);
                MainCameraPivot.shake = 0.3f;
                FTools.Create("Effects/SmallHit").transform.position = transform.position;
                if (normal.y > 0.6f)
                {
                    //land on ground
                    if (Mathf.Abs(col.relativeVelocity.x) < 10f)
                    {
                        currentState = State.Down;
                        rig.velocity = Vector2.up * 10;
                        MainCameraPivot.shake = 0.5f;
                        return;
                    }
                }
                Vector2 normalV = FTools.Project(col.relativeVelocity, normal.normalized);
                Vector2 tangentV = col.relativeVelocity - normalV;
                if (normal.y > 0.6f)
                {
                    //land on ground
                    rig.velocity = col.otherRigidbody.velocity - tangentV + normalV * 0.5f;
                }
                else
                {
                    rig.velocity = col.otherRigidbody.velocity - tangentV + normalV * 0.75f;
                }

                return;
            }
        }
        // A landing needs vertical speed of 0.05 or less and a contact below the fighter's origin
        // with an upward normal; Land runs only if the fighter is not already on ground.
        if (Mathf.Abs(rig.velocity.y) > 0.05f)
        {
            return;
        }
        for (int i = 0; i < col.contacts.Length; i++)
        {
            if (col.contacts[i].point.y < transform.position.y)
            {
                if (col.contacts[i].normal.y > 0f)
                {
                    if (!GROUND_BELOW)
                    {
                        Land(col.collider);
                    }
                    return;

                }
            }
        }
    }
    /// <summary>
    /// Mean of the contact normals, not normalized, which is why Touch normalizes it before
    /// projecting.
    /// </summary>
    Vector2 AverageNormal(Collision2D col)
    {
        Vector2 res = Vector2.zero;
        int times = 0;
        for (int i = 0; i < col.contacts.Length; i++)
        {
            res += col.contacts[i].normal;
            times += 1;
        }
        res /= times;
        return res;
    }

    /// <summary>
    /// Records the ground for the carry in DoUpdate, sets GROUND_BELOW, plays the land effect at
    /// the feet and informs MoveSet. The state change itself happens in the state handlers on the
    /// next Update.
    /// </summary>
    void Land(Collider2D ground)
    {
        current_ground = ground.transform;
        current_ground_col = ground;
        GROUND_BELOW = true;
        GameObject g = FTools.Create("Effects/Land");
        g.transform.position = transform.position + (Vector3)ass;

        moveSet.Land(ground);
    }
    void OnCollisionEnter2D(Collision2D col)
    {
        // Only the first contact can start a flailing bounce; OnCollisionStay2D keeps checking for
        // a landing.
        Touch(col, true);
    }
    void OnCollisionStay2D(Collision2D col)
    {
        Touch(col, false);
    }

    public void RemoveHelpless()
    {
        if (currentState == State.Helpless)
        {
            currentState = State.Aerial;
        }
    }
}
