using UnityEngine;
using UnityEngine.UI;

public class MatchTimer : MonoBehaviour
{
    private Text text;

    private void Awake()
    {
        text = GetComponent<Text>();
    }

    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        if (FFF.use_timer)
        {
            var time = Mathf.FloorToInt(FFF.match_timer);
            var mins = time / 60;
            var secs = time - mins * 60;
            // Fractional seconds become hundredths; 75.37 gives time 75, mins 1, secs 15,
            // hundredths 37, shown as 01:15:37.
            var hundredths = Mathf.FloorToInt((FFF.match_timer - time) * 100);
            text.text = System.String.Empty + mins.ToString("00") + ":" + secs.ToString("00") + ":" +
                        hundredths.ToString("00");
        }
        else
        {
            // With the clock off, the label is emptied so nothing shows.
            text.text = System.String.Empty;
        }
    }
}
