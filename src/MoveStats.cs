/// <summary>
/// Movement numbers of one fighter. Fighter keeps its own instance and reads it every frame;
/// each move set scales it once in Init.
/// </summary>
public class MoveStats
{
    // Multiplies Physics2D.gravity through the body's gravity scale: 4 gives 39.24 units/s².
    public float gravity = 4f;
    // Ground speed, in units per second.
    public float dash = 10f;
    // Air speed, in units per second.
    public float aerialDash = 8f;
    // Rate at which air movement reaches its target speed, in units per second squared.
    public float dash_acceleration = 60f;
    // Upward speed of a jump; with the hold below a full jump rises about 4 units, a tap 2.5.
    public float jump = 14f;
    // Seconds that holding jump keeps the jump speed.
    public float jumpHold = 0.12f;
    // Seconds of floating at the top of a held jump.
    public float floatTime = 0.4f;
    // Vertical float speed from the stick; 0 holds the fighter still while floating.
    public float float_upDown = 0f;
    public bool canFastFall = true;
    // A midair jump's speed as a share of jump; 0 gives no midair jump boost.
    public float midair_jump_multiplier = 1f;
    public float maxFallSpeed = 25f;
    // Shield drained per second while held (a full shield lasts about 3.3 s); refills at 1.5 times.
    public float shieldDrain = 0.3f;
    // Damage points a shield absorbs: a hit takes damage * 0.7 / shieldHealth off it.
    public float shieldHealth = 30f;
    // Damage taken per point of a hit's damage.
    public float hurt_multiplier = 1f;
    // Scales knockback speed and lockout of hits taken.
    public float throw_multiplier = 1f;
}
