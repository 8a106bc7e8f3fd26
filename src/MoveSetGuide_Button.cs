/*
 * Shows the icons for one control token and hides all others. Awake gathers the CanvasRenderer of
 * each direct child and makes it transparent. Set hides them all again, then reveals the icons the
 * token asks for.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveSetGuide_Button : MonoBehaviour {
	
	public CanvasRenderer stick, up, down, left, right;
	public CanvasRenderer button, x, y, b, rb, grd, air;

	private List<CanvasRenderer> children;

	void Awake(){
		children = new List<CanvasRenderer> ();
		foreach (Transform t in transform) {
			CanvasRenderer c = t.GetComponent<CanvasRenderer> ();
			c.SetAlpha (0);
			children.Add (c);
		}
	}

	public void Set(string type){
		for (int i = 0; i < children.Count; i++) {
			children [i].SetAlpha (0);
		}
		// A token with "stick" shows the stick plus one arrow for each of l, r, u and d it holds:
		// "stickul" shows up and left.
		if (type.Contains ("stick")) {
			stick.SetAlpha (1);
			type.Replace ("stick", string.Empty);
			if (type.Contains ("l")) {
				left.SetAlpha (1);
			}
			if (type.Contains ("r")) {
				right.SetAlpha (1);
			}
			if (type.Contains ("u")) {
				up.SetAlpha (1);
			}
			if (type.Contains ("d")) {
				down.SetAlpha (1);
			}
		} else {
			// Only exact matches count. "x", "y" and "b" show the button frame plus a letter,
			// while "rb", "air" and "grd" show a single icon. Any other token leaves everything
			// hidden.
			if (type.Equals ("x")) {
				button.SetAlpha (1);
				x.SetAlpha (1);
			} else {
				if (type.Equals ("y")) {
					button.SetAlpha (1);
					y.SetAlpha (1);
				} else {
					if (type.Equals ("b")) {
						button.SetAlpha (1);
						b.SetAlpha (1);
					} else {
						if (type.Equals ("rb")) {
							rb.SetAlpha (1);
						} else {
							if (type.Equals ("air")) {
								air.SetAlpha (1);
							} else {
								if (type.Equals ("grd")) {
									grd.SetAlpha (1);
								}
							}
						}
					}
				}
			}
		}
	}

}
