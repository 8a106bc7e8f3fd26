using UnityEngine;

public class Shover : MonoBehaviour
{
    private Fighter currentlyShoving;
    private Fighter parent;
	// Use this for initialization
	void Start ()
    {
        parent = transform.root.GetComponent<Fighter>();
	}
	
	// Update is called once per frame
	void Update ()
    {
		if(currentlyShoving != null)
        {
            // Push falls off as 2 divided by the x gap, capped at 10 either way.
            float dif = currentlyShoving.transform.position.x - parent.transform.position.x;
            if(dif != 0)
            {
                float force = 2 / dif;
                force = Mathf.Clamp(force, -10f, 10f);
                currentlyShoving.shove += new Vector2(force * Time.deltaTime,0);
            }
        }
	}

    private void OnTriggerStay2D(Collider2D col)
    {
        Fighter f = col.transform.root.GetComponent<Fighter>();
        if(f != null)
            if(f != parent)
            {
                // Keeps the last overlapping fighter until it leaves.
                currentlyShoving = f;
            }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.transform.root.GetComponent<Fighter>() == currentlyShoving)
            currentlyShoving = null;
    }
}
