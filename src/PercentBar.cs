/*
 * Shows one player's damage and lives on a HUD panel that wobbles faster and wider with camera
 * shake. It stays hidden until a fighter with a matching player number exists. Then the displayed
 * percent counts toward the real damage, and the portrait is set once from the fighter's sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class PercentBar : MonoBehaviour
{
    public Image image;
    public Text text;
    Shadow textShadow;
    /// <summary>
    /// Number starting at 1: colors use player - 1, while lives are indexed by player.
    /// </summary>
    public int player = 1;
    Fighter fighter;
    public Text lifeText;
    CanvasGroup cg;

    private bool imageSet = false;
    private float percent;
    private float xMag = 0.6f, yMag = 0.6f;
    private float xt, yt;
    private Vector3 home;

    void Awake()
    {
        textShadow = text.GetComponent<Shadow>();
        cg = GetComponent<CanvasGroup>();
        lifeText = transform.Find("Lives").GetComponent<Text>();
        xt = Random.Range(0f, 100f);
        yt = Random.Range(0f, 100f);
        home = transform.localPosition;
    }
    void Update()
    {
        xt += Time.deltaTime * 2 + Time.deltaTime * 1.5f * MainCameraPivot.shake * 55;
        yt += Time.deltaTime * 2 + Time.deltaTime * MainCameraPivot.shake * 55;
        // Wobble size scales with screen width / 500 and with shake.
        transform.localPosition = home + new Vector3(Mathf.Sin(xt) * xMag, Mathf.Sin(yt) * yMag, 0) * (1+(MainCameraPivot.shake*0.1f)) * Screen.width/500f;
        if (fighter == null)
        {
            cg.alpha = 0;
            foreach (Fighter fi in Fighter.ALL_FIGHTERS)
            {
                if (fi.player == player)
                {
                    fighter = fi;
                    break;
                }
            }
        }
        else
        {
            cg.alpha = 1;
            // Counts at 200 per second, so going from 0 to 50 takes 0.25 s.
            percent = FTools.FloatMoveToward(percent, fighter.damage, Time.deltaTime * 200);
            text.text = "" + Mathf.FloorToInt(percent) + "%";
            textShadow.effectColor = CharacterColors.inst.colors[player - 1];
            int lives = FFF.lives[player];
            // More than 8 lives are shown as a number followed by X; otherwise one X per life, and
            // zero shows nothing.
            if(lives > 8)
            {
                lifeText.text = "" + lives + "X";
            }
            else
            {
                string s = "";
                for(int i = 0; i < lives; i++)
                {
                    s += "X";
                }
                lifeText.text = s;
            }
        }
        // Set once, when the sprite first becomes available.
        if (!imageSet && fighter != null && fighter.Sprite() != null)
        {
            imageSet = true;
            image.sprite = fighter.Sprite().sprite;
        }
    }
}
