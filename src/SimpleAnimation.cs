/*
 * Cycles frames on the SpriteRenderer at timePerFrame each. After the last frame it starts a fresh
 * coroutine if loop is set, or otherwise destroys the object when destroyOnEnd is set. With
 * playOnStart false, Start never starts it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleAnimation : MonoBehaviour
{
    public Sprite[] frames;
    public float timePerFrame = 0.1f;
    public bool loop = true;
    public bool playOnStart = true;
    public bool destroyOnEnd = false;
    private SpriteRenderer sr;

    // Use this for initialization
    void Start ()
    {
        sr = GetComponent<SpriteRenderer>();
        if(playOnStart)
            StartCoroutine(Animate());
	}

    private IEnumerator Animate()
    {
        for(int i = 0; i < frames.Length; i++)
        {
            sr.sprite = frames[i];
            // The last frame is also held for a full timePerFrame before looping or ending.
            yield return new WaitForSeconds(timePerFrame);
        }
        if (loop)
            StartCoroutine(Animate());
        else if (destroyOnEnd)
            Destroy(gameObject);
    }
}
