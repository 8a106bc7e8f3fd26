/*
 * Runs the character select screen. Each frame it counts connected PlayerSelectBox entries and how
 * many of them have picked. Once at least two are connected and all have picked, it grows the
 * start prompt and accepts Start from a selected player or a right click. Confirming copies the
 * picked names into FFF.charNames and deactivates this object. It also cycles the static stock and
 * time settings on button clicks and redraws their labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharSelect : MonoBehaviour{

	public GameObject pressStart;
    public static CharSelect inst;
    public static int stocks = 4;
    public static int time = -1;

	private string[] inputs = {"A", "B", "X", "Y", "Start"};

    public MenuButton stockButton, timeButton;
    public Text stockText, timeText;

    private int min_stocks = 1, max_stocks = 8;
    private int min_time = 1, max_time = 16;

	void Start(){
        inst = this;
        pressStart.transform.localScale = new Vector3(1f, 0f, 1f);
        FFF.WIN = false;
    }

	void Update () {

		PlayerSelectBox[] psb = PlayerSelectBox.allPlayers.ToArray();
		int conn = 0;
        int sel = 0;

        // Indexed by playerNum, so slots of players who did not select stay empty strings.
        string[] charnames = {"", "", "", "", ""};

		bool start = false;

		foreach (PlayerSelectBox p in psb){
			
			if (p.Connected()){
				conn++;
                if (p.selected){
                    sel++;
                    charnames[p.playerNum] = p.charString;
                    if (Controls.ButtonDown("Start", p.playerNum)) {
                        start = true;
                    }
                }
			}
		}
        // A right click counts as Start, but it only takes effect while the ready condition below
        // holds.
        if (Input.GetMouseButtonDown(1)) { start = true; }

        if (conn >= 2 && conn == sel) {
            pressStart.transform.localScale = Vector3.Lerp(
                                pressStart.transform.localScale,
                                new Vector3(1f, 1f, 1f),
                                Time.deltaTime * 20f
                            );

            if (start) {
                FFF.charNames = charnames;
                FTools.PlaySound("charge0", 0.4f);
                this.gameObject.SetActive(false);
            }
        }else{
            pressStart.transform.localScale = Vector3.Lerp(
                                pressStart.transform.localScale,
                                new Vector3(1f, 0f, 1f),
                                Time.deltaTime * 20f
                            );
        }

        if (stockButton.click){
            stocks += 1;
            // Stocks cycle 1 through 8, then wrap back to 1.
            if (stocks > max_stocks){ stocks = min_stocks; }
        }
        if (timeButton.click){
            // Time cycles -1, 1, 2, ... 16 and back to -1, which is drawn as "--".
            if (time == -1){
                time = min_time;
            }else{
                time += 1;
                if (time > max_time){ time = -1; }    
            }
        }
        if (time == -1) {
            timeText.text = "--";
        }else{
            timeText.text = "" + time + ":00";
        }
        string xstuff = "";
        for (int i = 0; i < stocks; i++){ xstuff += "X"; }
        stockText.text = xstuff;

	}
}
