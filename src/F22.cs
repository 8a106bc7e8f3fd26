/*
 * Gives a fighter a jet-themed move set. Init loads effects and sounds and adjusts stats, InformAI
 * describes the moves to the fighter's AI, and the B, X and Y coroutines run the special moves
 * frame by frame. The Y coroutine records its dash velocity in launchVelocity, and
 * OnCollisionEnter2D uses that value to set CRASHED and CRASH_CONTACT, which Y then reads.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class F22 : MoveSet {
	AudioClip chargeSound;
	AudioClip goSound;
	AudioClip dropSound;
	AudioClip shootSound;
	GameObject jetGo;
	GameObject jetCharge;
	/// <summary>
	/// Written by OnCollisionEnter2D and read by Y to end a dash and place the crash explosion.
	/// </summary>
	Vector2 CRASH_CONTACT;
	bool CRASHED;
	Vector2 launchVelocity;
	/// <summary>
	/// Minimum speed into a surface that counts as a crash.
	/// </summary>
	float CRASH_THRESHOLD = 30f;
	public F22 () {

	}

	protected override void Init () {
		Y_overrideMovement = true;
		Y_canGrabLedge = false;
		jetGo = Resources.Load<GameObject>("Effects/JetEngineGo");
		jetCharge = Resources.Load<GameObject>("Effects/JetEngineCharge");
		chargeSound = FTools.GetClip("charge0");
		goSound = FTools.GetClip("blast0");
		X_overrideMovement = false;
		Y_canCancel = true;
		X_cancelable = true;
		B_cancelable = true;
		dropSound = FTools.GetClip("drop0");
		shootSound = FTools.GetClip("shoot0");
		// Gives longer air dashes and a lower jump, with a longer hold time to make up for the
		// lower jump.
		mStats.aerialDash *= 1.25f;
		mStats.jump *= 0.7f;
		mStats.jumpHold /= 0.7f;
		mStats.floatTime = 2f;
	}

	public override void InformAI ()
	{
		Debug.Log("Adding AI ability understandings.");
		fighter.ai.Add(new AI_AU_DirectedAttack("X", Vector2.left, 12, 4.0f, false, Vector2.left));
		fighter.ai.Add(new AI_AU_DirectedAttack("X", Vector2.right, 12, 4.0f, false, Vector2.right));
		fighter.ai.Add(new AI_AU_Generic_StickFreedom("Y", 8.0f, false));
	}

	protected override IEnumerator B(Vector2 stick) {
		float t = 0.5f;
		if (fighter.Grounded()) {
			// With no horizontal input the missile goes the way the sprite faces: flipX gives +1,
			// otherwise -1. The vertical part is dropped, so the missile flies level.
			if (stick.x == 0) {
				if (sr.flipX) {
					stick.x = 1;
				}
				else {
					stick.x = -1;
				}
			}

			stick.y = 0f;

			Vector2 direction = stick.normalized;

			Hit h = Hit.CreateHitbox(Resources.Load<GameObject>("Hitboxes/Missile"), fighter, transform.position, 4);
			h.GetComponent<Missile>().direction = direction;
			FTools.PlaySound(dropSound, 0.4f);
			// Holds the move for at most 0.5 seconds and ends early once the hitbox is gone.
			while (h != null && t > 0) {
				t -= Time.deltaTime;
				yield return 1;
			}
		}
		else {
			
			Hit h = Hit.CreateHitbox(Resources.Load<GameObject>("Hitboxes/Bomb"), fighter, transform.position, 4f);
			FTools.PlaySound(dropSound, 0.4f);
			while (h != null && t > 0) {
				t -= Time.deltaTime;
				yield return 1;
			}
		}
	}

	protected override IEnumerator X(Vector2 stick) {
		Vector2 v = new Vector2(-30f, 0f);
		// The bullet flies left at 30 by default, and a flipped sprite sends it right; it spawns
		// one unit ahead in its flight direction.
		if (sr.flipX) {
			v = -v;
		}
		Hit h = Hit.CreateHitbox(Resources.Load<GameObject>("Hitboxes/Bullet"), fighter, (Vector2)transform.position + v.normalized + new Vector2(0f, 0f), 2f);
		h.GetComponent<Rigidbody2D>().velocity = v;
		FTools.PlaySound(shootSound, 0.4f);
		float t = 0.02f;
		while (t > 0) {
			yield return 1;
			t -= Time.deltaTime;
		}
	}

	void OnCollisionEnter2D(Collision2D collision) {
		// Projects the last dash velocity onto the inward contact normal. A head-on hit at speed
		// 40 gives 40 and crashes, while a 45-degree hit gives about 28.3 and does not.
		float d = Vector2.Dot(-collision.contacts[0].normal.normalized, launchVelocity);
		if (d > CRASH_THRESHOLD) {
			CRASHED = true;
			CRASH_CONTACT = collision.contacts[0].point;
		}
	}

	protected override IEnumerator Y (Vector2 stick) {
		float fullChargeTimer = 0.3f;
		float speed = 40f;
		float fullTimer = 0.25f;
		CRASHED = false;
		launchVelocity = Vector2.zero;

		bool no_helpless = false;
		// Each pass charges and then dashes, and passes grow stronger: speed 40, 56, 78.4, charge
		// 0.3, 0.22, 0.14 seconds, power 9, 13, 17, damage 7, 10, 13.
		for (int i = 0; i < 3; i++) {
			float chargeTimer = fullChargeTimer;
			if (stick == Vector2.zero) {
				if (sr.flipX) {
					stick = new Vector2(1, 0f);
				}
				else {
					stick = new Vector2(-1, 0f);
				}
			}

			Vector2 VELOCITY = stick.normalized * speed;

			GameObject thrust = GameObject.Instantiate(jetCharge);
			thrust.transform.parent = sr.transform;
			thrust.transform.localPosition = new Vector3(0, 0, 0.1f);
			destroyOnNoAbility.Add(thrust);

			FTools.PlaySound(chargeSound, 0.4f);

			// During the charge the fighter is held still and can re-aim with the left stick, and
			// the flame sits opposite the aim.
			while (chargeTimer > 0) {
				chargeTimer -= Time.deltaTime;

				if (Controls.LStick(player) != Vector2.zero) {
					stick = Controls.LStick(player);
				}

				thrust.transform.localPosition = (Vector3)(-stick.normalized * 0.3f) + new Vector3(0, 0, 0.1f);

				fighter.direction = stick;
				rig.velocity = Vector2.zero;

				yield return 1;
			}

			// Cleared so that only a collision during this dash counts.
			CRASHED = false;

			VELOCITY = stick.normalized * speed;

			FTools.PlaySound(goSound, 0.4f);
			GameObject.Destroy(thrust);

			thrust = GameObject.Instantiate(jetGo);
			thrust.transform.parent = sr.transform;
			thrust.transform.localPosition = new Vector3(0, 0, 0.1f);
			destroyOnReset.Add(thrust);

			float timer = fullTimer;

			Hit h = Hit.CreateHitbox(fighter, transform.position, 10);
			h.transform.rotation = transform.rotation;
			h.transform.localScale = Vector3.one * 2;
			h.direction = VELOCITY;
			h.stayTime = timer;
			h.transform.parent = transform;
			h.transform.localPosition = new Vector3(0, 0, 0);
			h.destroyOnHit = true;
			h.destroyObject = true;
			h.power = 9f + 4f * i;
			h.damage = 7f + 3f * i;

			bool breakout = false;

			// The hitbox destroys itself on hit, so its disappearance means the dash connected.
			while (timer > 0 && h != null) {
				timer -= Time.deltaTime;

				rig.velocity = VELOCITY;
				launchVelocity = VELOCITY;

				if (h == null || h.gameObject == null || h.destroyed) {
					breakout = true;
					break;
				}

				yield return 1;

				if (CRASHED) {
					breakout = true;
					break;
				}
			}
			GameObject.Destroy(thrust);
			// A crash stops the fighter and spawns an explosion at the contact point. A connected
			// hit bounces the fighter back at a fifth of the dash velocity and spares it from
			// helplessness.
			if (breakout || CRASHED) {
				if (CRASHED) {
					rig.velocity = Vector2.zero;
					Hit crash = FTools.Create("Hitboxes/CrashExplosion").GetComponent<Hit>();
					crash.transform.position = CRASH_CONTACT;
				}
				else {
					rig.velocity = -VELOCITY * 0.2f;
					no_helpless = true;
					fighter.lockoutTimer = 0.3f;
				}
				break;
			}

			// Further dashes follow only while Y is still held.
			if (!Controls.ButtonHold("Y", fighter.player)) {
				break;
			}

			rig.velocity = Vector2.zero;
			speed *= 1.4f;
			fullChargeTimer -= 0.08f;
		}

		if (!CRASHED) {
			rig.velocity *= 0.6f;
		}
		// Ending without a landed hit leaves the fighter helpless.
		if (!no_helpless) {
			fighter.MakeHelpless();
		}
		yield break;
	}
}
