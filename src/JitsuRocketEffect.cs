/*
 * Flickers a rocket sprite while active is set: it shows during the positive half of a fast sine
 * wave and, each time it reappears, gets a random height stretch over its Awake scale.
 */
using UnityEngine;

public class JitsuRocketEffect : MonoBehaviour {
	public bool active;
	private SpriteRenderer sr;
	private Vector3 basescale;
	private void Awake()
	{
		this.sr = this.GetComponent<SpriteRenderer> ();
		this.sr.enabled = false;
		this.basescale = this.transform.localScale;
	}
	private void Update()
	{
		if (this.active) {
			if (Mathf.Sin (Time.timeSinceLevelLoad * 200f) > 0f) {
				if(!this.sr.enabled){
					this.sr.enabled = true;
					this.transform.localScale = this.basescale + new Vector3 (0 , Random.Range (-0.1f , 0.2f) , 0);
				}
			} else {
				if(this.sr.enabled){
					this.sr.enabled = false;
				}
			}
		} else {
			this.sr.enabled = false;
		}
	}
}
