/*
 * Picks the sprite for the current x scale: the last index whose threshold is at or below it,
 * defaulting to 0. With scales {0, 1, 2} and scale 1.5 it shows sprites[1].
 */
using UnityEngine;

public class ScaleDetailSprite : MonoBehaviour
{
    public float[] scales;
    public Sprite[] sprites;
    public SpriteRenderer sr;

    private void Awake()
    {
        
    }

	void Update ()
    {
        int ind = 0;
        for(int i = 0; i < scales.Length; i++)
        {
            if(transform.localScale.x >= scales[i])
            {
                ind = i;
            }
        }

        if (sr.sprite != sprites[ind])
            sr.sprite = sprites[ind];
	}
}
