/*
 * Swings the object sideways around its starting local position on a sine wave. It travels width
 * units from end to end, with a period of 2π/speed seconds.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour {

    private Vector3 home;
    public float width = 10f;
    public float speed = 1f;

    void Awake() {
        home = transform.localPosition;
    }

	void Update () {
		transform.localPosition = home + (new Vector3(Mathf.Sin (Time.timeSinceLevelLoad * speed ) * width/2, 0, 0));
	}
}
