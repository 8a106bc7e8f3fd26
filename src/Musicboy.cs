/*
 * A fighter whose X, Y and B buttons play a tone once the button is released. Only X overrides
 * movement. The pitch comes from the stick's direction in eight steps, raised 0, 8 or 16 semitones
 * depending on the button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Musicboy : MoveSet {

	protected override void Init () {
		X_overrideMovement = true;
	}

	protected override void ChildUpdate () {
		StandardAnimationUpdate ();
	}

	protected override IEnumerator X(Vector2 stick){
		return Note ("X", stick);
	}

	protected override IEnumerator Y(Vector2 stick){
		return Note ("Y", stick, 8);
	}

	protected override IEnumerator B(Vector2 stick){
		return Note ("B", stick, 16);
	}

	protected IEnumerator Note(string s, Vector2 stick, int o = 0){
		rig.velocity = Vector2.zero;
		yield return 1;
		while (Controls.ButtonHold (s, player)) {
			yield return 1;
		}
		int t = Tone (stick) + o;
		double pitch = 1;
		// This is the twelfth root of 2. For B with the stick pushed right, t = 2 + 16 = 18, so
		// the pitch is 2^(18/12) ≈ 2.83.
		double semitone = 1.05946309435928;
		for (int i = 0; i < t; i++) {
			pitch *= semitone;
		}
		AudioSource aud = FTools.PlaySound ("tone2", 0.4f);
		aud.pitch = (float)pitch;
	}

	private int Tone(Vector2 stick){
		if (stick.magnitude < 0.1f) {
			return 0;
		} else {
			// The angle is measured clockwise from up, from 0 to 360. The stick (-1,0) gives 90,
			// which becomes 270, so t = 6. A near-up stick at 354° rounds to 8 and wraps to 0.
			float angle = Vector2.Angle (Vector2.up, stick.normalized);
			if (stick.x < 0) {
				angle = 360 - angle;
			}
			int t = Mathf.RoundToInt (angle / 45);
			if (t >= 8) {
				t = t - 8;
			}
			return t;
		}
	}


}
