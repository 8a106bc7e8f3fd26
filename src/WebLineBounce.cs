/*
 * Loops forever. After a random wait of 2.0 to 3.8 s in 0.2 s steps, it shakes the object along
 * its up axis around its current position. The shake amplitude decays from 3 to 0 over 0.3 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebLineBounce : MonoBehaviour
{
    // Use this for initialization
	void Start()
    {
        StartCoroutine(Rtn());
	}
    IEnumerator Rtn()
    {
        while (true)
        {
            yield return 1;
            yield return new WaitForSeconds(Random.Range(10, 20) * 0.2f);
            float mag = 3;
            Vector3 home = transform.position;
            while (mag > 0)
            {
                yield return 1;
                mag -= Time.deltaTime * 10f;
                transform.position = home + transform.up * Mathf.Sin(Time.timeSinceLevelLoad * 200f) * Mathf.Max(mag, 0f);
            }
        }
    }
}
