/*
 * Tints this SpriteRenderer to the parent Fighter's color once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorizeToFighter : MonoBehaviour {
	public Fighter parent;

	void Start(){
		this.GetComponent<SpriteRenderer>().color = parent.myColor;
	}
}
