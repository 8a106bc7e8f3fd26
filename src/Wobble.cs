/*
 * Continuously tilts the object with sine waves whose phases advance by speed times frame time.
 * The x angle swings between -0.5 and 1.5 times xmag because of the offset, and the y angle
 * between -ymag and ymag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Wobble : MonoBehaviour {
    public float ymag = 7f;
    public float xmag = 4f;
    public float yspd = 0.45f;
    public float xspd = 0.25f;

	// Use this for initialization
	void Start () {
        StartCoroutine(WobbleRtn());
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    IEnumerator WobbleRtn()
    {
        float xt = 0;
        float yt = 0;
        while (true)
        {
            yield return 1;
            transform.localRotation = Quaternion.Euler(new Vector3(Mathf.Sin(xt) * xmag + 0.5f*xmag, Mathf.Sin(yt) * ymag,0));
            xt += Time.deltaTime * xspd;
            yt += Time.deltaTime * yspd;
        }
    }
}
