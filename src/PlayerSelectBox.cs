/*
 * Drives one player's slot on the character select screen. Each LateUpdate first shows the
 * connected or unconnected panel. It then either lets the player's hand hover over character boxes
 * or, for a CPU, picks a character on the frame the slot connects. Pressing A (or a CPU click) on
 * a named character locks it in, and B, X or being grabbed unlocks it. The chosen name loads a
 * portrait from Resources that slides in from a screen width to the right. Every Awake replaces
 * the static allPlayers list with a new empty one, and Start adds this box to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSelectBox : MonoBehaviour
{
    private Font charFont;
    public bool Connected()
    {
        return JoystickManager.PlayerActive(playerNum);
    }

    /// <summary>
    /// Slot number: indexes FFF.charNames, goes to the hand and Controls calls, and is shown as "P"
    /// or "CP" plus the number.
    /// </summary>
    public int playerNum = 1;
    /// <summary>
    /// True once a character is locked in; A sets it and B, X or a grab clears it in LateUpdate.
    /// </summary>
    public bool selected = false;
    /// <summary>
    /// Name of the hovered or locked character, empty when the finger is over no box; lowercased,
    /// it builds the portrait resource path.
    /// </summary>
    public string charString = string.Empty;
    /// <summary>
    /// Last charString seen, so the portrait sprite is reloaded only on frames where the name
    /// changes.
    /// </summary>
    private string prevString = string.Empty;

    public Text charNameText;
    public GameObject connectedObject, unconnectedObject;
    public Image charImage;
    public Text pText1;
    public Text pText2;
    public GameObject finger;

    /// <summary>
    /// Target local position for the portrait lerp; starts at the image's scene position and is
    /// replaced by the hovered or picked character's sprite position.
    /// </summary>
    private Vector2 desiredImagePos;

    public static List<PlayerSelectBox> allPlayers;

    private void Awake()
    {
        allPlayers = new List<PlayerSelectBox>();
    }

    void Start()
    {
        // Only slot 1 plays the voice prompt, so it is heard once however many boxes exist.
        if (playerNum == 1)
            FTools.PlaySound("Voice/ChooseChar", 0.6f);
        allPlayers.Add(this);
        connectedObject.SetActive(false);
        pText1.text = "P"+playerNum;
        pText2.text = pText1.text;
        charImage.sprite = null;
        charImage.enabled = false;
        // The layout position is saved before the image is parked off-screen to the right, so the
        // first selection slides it back in.
        desiredImagePos = charImage.transform.localPosition;
        charImage.transform.localPosition = new Vector3(Screen.width,0,0);
    }

    void LateUpdate()
    {
        // Clearing prevConnected here lets a CPU slot pick again after it disconnects and
        // reconnects.
        if (Connected() == false)
        {
            prevConnected = false;
            connectedObject.SetActive(false);
            unconnectedObject.SetActive(true);
            return;
        }
        connectedObject.SetActive(true);
        unconnectedObject.SetActive(false);
        Hand myHand = finger.transform.parent.GetComponent<Hand>();
        myHand.playerNum = playerNum;
        // While the hand is still a grandchild of this box, it is moved under the sibling
        // HandParent and placed last there, so it draws after the other children.
        if (myHand.transform.parent.parent == transform)
        {
            myHand.transform.parent = transform.parent.Find("HandParent");
            myHand.transform.SetAsLastSibling();
        }
        charImage.enabled = Connected();

        if (selected == false)
        {
            CharSelectBox desiredChar = null;
            // Runs only on the first connected frame; a human slot does nothing on that frame and
            // starts hovering on the next.
            if (prevConnected == false)
            {
                prevConnected = true;
                if (JoystickManager.PlayerIsCPU(playerNum))
                {
                    // Reseeded from the clock's ticks and the player number, so CPU slots that
                    // connect in the same frame still pick independently.
                    Random.InitState((int)System.DateTime.Now.Ticks + playerNum);
                    charImage.transform.localPosition = new Vector3(Screen.width, 0, 0);
                    // Random fallback, replaced by FFF.charNames[playerNum] when that name matches
                    // a box case-insensitively; a match sets nosound, so locking it in skips the
                    // pulse and voice line.
                    CharSelectBox rando = CharSelectBox.allChars[Random.Range(0, CharSelectBox.allChars.Count)];
                    // The length check guards the direct index by slot number; slot 2 needs at
                    // least 3 entries.
                    if(FFF.charNames != null && FFF.charNames.Length > playerNum)
                    {
                        string desired = FFF.charNames[playerNum];
                        Debug.Log("Char names " + FFF.charNames+FFF.charNames.Length);
                        Debug.Log(desired);
                        if(desired != string.Empty)
                            for(int i = 0; i < CharSelectBox.allChars.Count; i++)
                                if(CharSelectBox.allChars[i].charName.ToLower().Equals(desired.ToLower()))
                                {
                                    Debug.Log("FOUND");
                                    rando = CharSelectBox.allChars[i];
                                    nosound = true;
                                    break;
                                }
                    }
                    nou_desired = rando.charSprite.transform.localPosition;
                    desiredImagePos = nou_desired;
                    myHand.transform.position = rando.transform.position;
                    // cpu_click lets the lock-in check below fire in this same frame without an A
                    // press.
                    myHand.cpu_click = true;
                    charString = rando.charName;
                    charFont = rando.font;
                    desiredChar = rando;
                }
            } else
            {
                // charString is cleared first and set by the first box whose collider contains the
                // finger point, so no overlap leaves it empty.
                finger.transform.parent.gameObject.SetActive(true);
                Vector2 fpos = finger.transform.position;
                charString = string.Empty;
                foreach (CharSelectBox cb in CharSelectBox.allChars)
                {
                    BoxCollider2D col = cb.Col();
                    if (col.OverlapPoint(fpos))
                    {
                        cb.highlighting = true;
                        charString = cb.charName;
                        charFont = cb.font;
                        nou_desired = cb.charSprite.transform.localPosition;
                        desiredImagePos = nou_desired;
                        desiredChar = cb;
                        break;
                    }
                }
            }
            Text helptext = myHand.transform.Find("Text").GetComponent<Text>();
            if (myHand.help)
                helptext.text = "?";
            else if(JoystickManager.PlayerIsCPU(playerNum))
                helptext.text = "CP"+playerNum;
            else
                helptext.text = "P" + playerNum;

            if (Controls.ButtonDown("A", playerNum) || myHand.cpu_click)
            {
                if (charString != string.Empty)
                    if (charString.Length > 0)
                    {
                        bool cancel = false;
                        // A human click is ignored while any hand lists this hand in its
                        // parent_highlighters.
                        if (myHand.cpu_click == false)
                            foreach (Hand h in Hand.allHands)
                                if (h.parent_highlighters.Contains(myHand))
                                {
                                    cancel = true;
                                    break;
                                }
                        if (cancel == false)
                        {
                            // In help mode the click opens the move guide for the character
                            // instead of selecting it.
                            if (myHand.help)
                                MoveSetGuide.inst.Do(charString.ToLower(), playerNum);
                            else
                            {
                                // nosound suppresses the effects for one lock-in only and is then
                                // reset.
                                if (nosound == false)
                                {
                                    FunkLineEffect.inst.Pulse();
                                    FTools.PlaySound("Voice/" + charString, 0.6f);
                                }
                                else
                                    nosound = false;
                                if (desiredChar != null)
                                    desiredChar.selectTimer = 0.7f;
                                selected = true;
                                desiredImagePos = nou_desired;
                            }
                        }
                    }
            }
            // Help mode ends on B or X only after the move guide has closed.
            if (myHand.help)
                if(Controls.ButtonDown("B", playerNum) || Controls.ButtonDown("X", playerNum))
                    if (MoveSetGuide.inst.Active() == false)
                        myHand.help = false;
        }
        else
        {
            // Once locked in, a human's hand is hidden while a CPU's stays visible.
            if (JoystickManager.PlayerIsCPU(playerNum) == false)
                finger.transform.parent.gameObject.SetActive(false);
            else
                finger.transform.parent.gameObject.SetActive(true);
            // Unlocking shows the hand again; being grabbed by another hand also counts as
            // unlocking.
            if (Controls.ButtonDown("B",playerNum) || Controls.ButtonDown("X", playerNum) || myHand.parent_grabber != null)
            {
                finger.transform.parent.gameObject.SetActive(true);
                selected = false;
            }
        }

        // On a name change the portrait jumps off-screen right before the new sprite is loaded, so
        // every new pick slides in.
        if (charString != prevString)
        {
            prevString = charString;
            charImage.transform.localPosition = new Vector3(Screen.width, 0, 0);
            if(charString.Length > 0 && charString != string.Empty)
                charImage.sprite = Resources.Load<Sprite>("Characters/" + charString.ToLower());
        }
        // Lerp factor is Time.deltaTime * 36: at 60 fps that is 0.6, covering 60% of the remaining
        // distance each frame; at 36 fps or slower it reaches 1 and Lerp snaps to the target.
        if(charString != string.Empty)
        {
            if (charString.Length > 0)
                charImage.transform.localPosition = Vector3.Lerp(charImage.transform.localPosition, desiredImagePos, Time.deltaTime * GOAL_SPEED);
            else
                charImage.transform.localPosition = Vector3.Lerp(charImage.transform.localPosition, new Vector3(Screen.width, 0, 0), Time.deltaTime * GOAL_SPEED);
        }
        else
            charImage.transform.localPosition = Vector3.Lerp(charImage.transform.localPosition, new Vector3(Screen.width, 0, 0), Time.deltaTime * GOAL_SPEED);

        charNameText.text = charString;
        if(charFont != null)
            if(charNameText.font != charFont)
                charNameText.font = charFont;

        // Half-transparent while only hovering, opaque once locked.
        if (selected == false)
            charNameText.color = new Color(1, 1, 1, 0.5f);
        else
            charNameText.color = new Color(1, 1, 1, 1);
    }

    private const float GOAL_SPEED = 36;

    /// <summary>
    /// Sprite position of the last hovered or CPU-picked character, copied into desiredImagePos
    /// when locking in.
    /// </summary>
    private Vector2 nou_desired;

    /// <summary>
    /// Whether the previous LateUpdate saw this slot connected; false marks the first connected
    /// frame.
    /// </summary>
    private bool prevConnected =false;

    /// <summary>
    /// Set when a CPU pick came from FFF.charNames, so that lock-in is silent.
    /// </summary>
    private bool nosound = false;
}
