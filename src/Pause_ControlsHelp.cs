using UnityEngine;

public class Pause_ControlsHelp : MonoBehaviour
{
    // Start is called before the first frame update
    Vector3 home_scale;
    void Start()
    {
        home_scale = transform.localScale;
        transform.localScale = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 sModifier = Vector3.zero;
        if (FFF.PAUSE)
        {
            sModifier = home_scale;
        }
        // Uses unscaled time so the panel still animates while the game is paused at time scale
        // zero.
        transform.localScale = Vector3.Lerp(transform.localScale, sModifier, Time.unscaledDeltaTime * 22f);
    }
}
