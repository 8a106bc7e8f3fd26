/*
 * Runs a fighter's button-driven abilities as a MonoBehaviour base class that character scripts
 * extend. Each unpaused frame, Update calls TryCast, which reads the X, Y and B buttons, plus RB
 * and LB when their override flags are set. For a ready button it builds that button's coroutine
 * from the left stick and hands it to the Fighter through SetAbilityRtn, along with the button's
 * flags. Per-button timers then count down, and lastAbility records which button fired so a later
 * cancel can reach its hook. Subclasses fill in Init, ChildUpdate, the ability coroutines, the
 * cancel hooks and the event hooks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveSet : MonoBehaviour {

	public bool remove_fighter_control = false;

	protected Fighter fighter;
	protected Rigidbody2D rig;
	protected SpriteRenderer sr;

	protected int player;

	protected MoveStats mStats;

	protected AnimSet anim;

	[HideInInspector]
	public bool rb_override = false;
	[HideInInspector]
	public bool lb_override = false;


	/// <summary>
	/// Each button's flags go to SetAbilityRtn as named arguments. The canCancel flag decides
	/// whether a press may first cancel the running ability through Fighter.TryCancel.
	/// </summary>
	protected bool X_overrideMovement;
	protected bool X_cancelable;
	protected bool X_canCancel;
	
	protected bool Y_overrideMovement;
	protected bool Y_cancelable;
	protected bool Y_canCancel;
    /// <summary>
    /// Only Y copies its own value into fighter.ability_canGrabLedge. Every other button writes
    /// false there.
    /// </summary>
    protected bool Y_canGrabLedge = true;
	
	protected bool B_overrideMovement;
	protected bool B_cancelable;
	protected bool B_canCancel;
	
	protected bool RB_overrideMovement;
	protected bool RB_cancelable;
	protected bool RB_canCancel;

	protected bool LB_overrideMovement;
	protected bool LB_cancelable;
	protected bool LB_canCancel;
	
	
	protected bool X_canWhileLockedOut;
	protected bool Y_canWhileLockedOut;
	protected bool B_canWhileLockedOut;
	protected bool RB_canWhileLockedOut;
	protected bool LB_canWhileLockedOut;
	
	
	/// <summary>
	/// A button's timer is reset to this value when SetAbilityRtn accepts its ability, or when
	/// CancelLast cancels it.
	/// </summary>
	protected float X_cooldown;
	protected float Y_cooldown;
	protected float B_cooldown;
	protected float RB_cooldown;
	protected float LB_cooldown;
	
	/// <summary>
	/// These timers drop by Time.deltaTime each unpaused frame and may go negative. A button is
	/// ready when its timer is at or below zero.
	/// </summary>
	protected float Xt;
	protected float Yt;
	protected float Bt;
	protected float RBt;
	protected float LBt;

	/// <summary>
	/// Objects in this list are destroyed by Reset. Objects in destroyOnNoAbility are destroyed in
	/// the first Update where the fighter has no current ability.
	/// </summary>
	protected List<GameObject> destroyOnReset = new List<GameObject>();

	protected List<GameObject> destroyOnNoAbility = new List<GameObject>();

	/// <summary>
	/// Stays empty until the first press. Its value picks the case in CancelLast, and the empty
	/// string matches none.
	/// </summary>
	private string lastAbility = string.Empty;


	public virtual void InformAI(){}

	/// <summary>
	/// With add true the time is added to every timer: Xt = -0.5 plus 1 gives 0.5, so X stays
	/// blocked for half a second. With add false every timer is set to the time.
	/// </summary>
	public void ApplyAllCooldowns(float time, bool add = true){
		if (add) {
			Xt += time;
			Yt += time;
			Bt += time;
			RBt += time;
			LBt += time;
		}else{
			Xt = time;
			Yt = time;
			Bt = time;
			RBt = time;
			LBt = time;
		}
	}

	/// <summary>
	/// Each of these public methods forwards to a protected virtual hook, which does nothing unless
	/// a subclass overrides it.
	/// </summary>
	public void Land(Collider2D ground){
		_Land (ground);
	}

	protected virtual void _Land(Collider2D ground){}

	public void Jump(bool midair){
		_Jump (midair);
	}

	protected virtual void _Jump(bool midair){}

	public void Die(){
		_Die ();
	}

	protected virtual void _Die(){}

	public void ReportDeath(Fighter other){
		OnOtherFighterDeath (other);
	}

	protected virtual void OnOtherFighterDeath(Fighter other){}

    /// <summary>
    /// A zero stick becomes a unit vector along the facing: flipX true gives (1,0), as in
    /// FacingRight. Any other stick value comes back as it is, not normalized.
    /// </summary>
    protected Vector2 ForceDirection(Vector2 stick){
        if (stick == Vector2.zero) {
            if (sr.flipX) {
                return new Vector2(1, 0);
            } else {
                return new Vector2(-1, 0);
            }
        }
        return stick;
    }

	public void Reset(){
		// Each object is taken off the list before Destroy is called, then ChildReset runs.
		while (destroyOnReset.Count > 0) {
			GameObject g = destroyOnReset [0];
			destroyOnReset.RemoveAt (0);
			Destroy (g);
		}
		ChildReset ();
	}

	protected virtual void ChildReset(){}

	private void Awake(){
		// fighter is cached here because Start reads player, the sprite and the move stats from
		// it.
		fighter = GetComponent<Fighter> ();
	}
	void Start () {
		player = fighter.player;
		sr = fighter.Sprite ();
		rig = GetComponent<Rigidbody2D> ();
		anim = sr.GetComponent<AnimSet> ();
		mStats = fighter.GetMoveStats ();
		// A CPU player with no AI gets a new ModularAI whose parent is this fighter. Init runs
		// last, so subclasses see every cached reference.
		if (JoystickManager.PlayerIsCPU(player) && fighter.ai == null) {
			fighter.ai = new ModularAI ();
			fighter.ai.parent = fighter;
		}
		Init ();
	}

	protected virtual void Init(){}

	protected void StandardAnimationUpdate(string append = ""){
		// On the ground or in Prematch, the animation is "idle" when shielding, when stick x is
		// exactly 0, or when not grounded (the Prematch case), and "walk" otherwise. In the air it
		// is "aerial". The append string is added to each name.
		if (fighter.Grounded () || fighter.currentState == Fighter.State.Prematch) {
			if(fighter.shielding || Controls.LStick(player).x == 0 || !fighter.Grounded() ){
				anim.SetAnimation("idle"+append);
			}else{
				anim.SetAnimation("walk"+append);
			}
		} else {
			anim.SetAnimation ("aerial" + append);
		}
	}

	private bool FacingRight(){
		return sr.flipX;
	}

	public string LastAbility(){
		return lastAbility;
	}

	void Update () {

		// Returning early while paused or in prematch also stops the cooldown timers.
		if (FFF.PAUSE) {
			return;
		}

		if (FFF.PREMATCH) {
			return;
		}

		player = fighter.player;

		// TryCast runs before the timers are decremented, so a cooldown set this frame loses its
		// first deltaTime right away.
		TryCast ();

		Bt -= Time.deltaTime;
		Yt -= Time.deltaTime;
		Xt -= Time.deltaTime;
		RBt -= Time.deltaTime;
		LBt -= Time.deltaTime;

		if (fighter.GetCurrentAbility() == null) {
			while (destroyOnNoAbility.Count > 0) {
				Destroy (destroyOnNoAbility [0]);
				destroyOnNoAbility.RemoveAt (0);
			}
		}

		ChildUpdate ();
	}

	private void TryCast(){

		// No ability starts while the fighter is in LedgeGrab or Down.
		if (fighter.currentState == Fighter.State.LedgeGrab || fighter.currentState == Fighter.State.Down || fighter.currentState == Fighter.State.Down) {
			return;
		}

		// All five checks run in the same call, so several buttons pressed in one frame each reach
		// SetAbilityRtn, in the order X, Y, B, RB, LB. lastAbility is written even if
		// SetAbilityRtn returns false, but the cooldown is set only when it returns true.
		if (Xt <= 0 && Controls.ButtonDown("X", player)) {

			if (Xt > 0) {
				return;
			}

            // This runs before lastAbility is overwritten, so CancelLast cancels the previous
            // ability and restarts that button's cooldown.
            if (X_canCancel && fighter.TryCancel(false)) {
				CancelLast ();
			}

            bool abrtn = fighter.SetAbilityRtn(X(Controls.LStick(player)), overrideMovement: X_overrideMovement, cancelable: X_cancelable, canWhileLockedOut: X_canWhileLockedOut);
            fighter.ability_canGrabLedge = false;

			lastAbility = "X";

            if (abrtn) {
                Xt = X_cooldown;
            }

		}

		if (Yt <= 0) {
			if(Controls.ButtonDown("Y", player)){

				if (Yt > 0) {
					return;
				}

                if (Y_canCancel && fighter.TryCancel(false)) {
					CancelLast ();
				}

                bool abrtn = fighter.SetAbilityRtn(Y(Controls.LStick(player)), overrideMovement: Y_overrideMovement, cancelable: Y_cancelable, canWhileLockedOut: Y_canWhileLockedOut);
                fighter.ability_canGrabLedge = Y_canGrabLedge;

				lastAbility = "Y";

                if (abrtn) {
                    Yt = Y_cooldown;
                }

			}
		}

		if (Bt <= 0){
			if(Controls.ButtonDown("B", player)){

				if (Bt > 0) {
					return;
				}

                if (B_canCancel && fighter.TryCancel(false)) {
					CancelLast ();
				}

                bool abrtn = fighter.SetAbilityRtn(B(Controls.LStick(player)), overrideMovement: B_overrideMovement, cancelable: B_cancelable, canWhileLockedOut: B_canWhileLockedOut);
                fighter.ability_canGrabLedge = false;

				lastAbility = "B";

                if (abrtn) {
                    Bt = B_cooldown;
                }

			}
		}

		if (rb_override && RBt <= 0) {
			if(Controls.ButtonDown("RB", player)){

				if (RBt > 0) {
					return;
				}

				if (RB_canCancel && fighter.TryCancel(false)) {
					CancelLast ();
				}

                bool abrtn = fighter.SetAbilityRtn(RB(Controls.LStick(player)), overrideMovement: RB_overrideMovement, cancelable: RB_cancelable, canWhileLockedOut: RB_canWhileLockedOut);
                fighter.ability_canGrabLedge = false;

				lastAbility = "RB";

                if (abrtn) {
                    RBt = RB_cooldown;
                }

			}
		}

		if (lb_override && LBt <= 0) {
			if(Controls.ButtonDown("LB", player)){

				if (LBt > 0) {
					return;
				}

				if (LB_canCancel && fighter.TryCancel(false)) {
					CancelLast ();
				}

                bool abrtn = fighter.SetAbilityRtn(LB(Controls.LStick(player)), overrideMovement: LB_overrideMovement, cancelable: LB_cancelable, canWhileLockedOut: LB_canWhileLockedOut);
                fighter.ability_canGrabLedge = false;

				lastAbility = "LB";

                if (abrtn) {
                    LBt = LB_cooldown;
                }

			}
		}
	}

	private void CancelLast(){
		// Calls the cancel hook of the last button and resets that button's timer to its full
		// cooldown.
		switch (lastAbility) {
		case "X":
			CancelX ();
			Xt = X_cooldown;
			break;
		case "Y":
			CancelY ();
			Yt = Y_cooldown;
			break;
		case "B":
			CancelB ();
			Bt = B_cooldown;
			break;
		case "RB":
			CancelRB ();
			RBt = RB_cooldown;
			break;
		case "LB":
			CancelLB ();
			LBt = LB_cooldown;
			break;
		}
	}

	/// <summary>
	/// Unlike Update, this is not gated by pause or prematch.
	/// </summary>
	private void FixedUpdate(){
		ChildFixedUpdate ();
	}

	protected virtual void CancelX(){}
	protected virtual void CancelY(){}
	protected virtual void CancelB(){}
	protected virtual void CancelRB(){}
	protected virtual void CancelLB(){}

	protected void ResetGravityScale(){
		fighter.ResetGravityScale ();
	}



	protected virtual void ChildUpdate(){}
	protected virtual void ChildFixedUpdate(){}






	/// <summary>
	/// By default each ability coroutine ends at its first step.
	/// </summary>
	protected virtual IEnumerator X(Vector2 stick){
		yield break;
	}

	protected virtual IEnumerator Y(Vector2 stick){
		yield break;
	}
	
	protected virtual IEnumerator B(Vector2 stick){
		yield break;
	}
	
	protected virtual IEnumerator RB(Vector2 stick){
		yield break;
	}

	protected virtual IEnumerator LB(Vector2 stick){
		yield break;
	}


	public virtual void CancelMove(){}

	public virtual void FriendlyTouch(Hit h){}


}
