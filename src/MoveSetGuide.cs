/*
 * Shows the move list of one fighter, or a general controls page, as a panel that scales in and
 * out. Do picks a page: for a fighter it loads a text resource, fills the move rows and sets the
 * button icons through MoveSetGuide_Button. It then starts Rtn, which keeps the guide active until
 * A, X, Y or B is pressed. While active, Rtn lets the left stick page through the fighters array,
 * which wraps around to the controls page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class MoveSetGuide : MonoBehaviour {

	public Color x_color, y_color, b_color;
	
	private CanvasRenderer canv;

	public Image image;
	public Text name;

	public List<GameObject> moves;

	public GameObject full_controls_help_holder;
	public GameObject moveset_holder;

	public int index = -1;
	private int _activeplayer = -1;
	/// <summary>
	/// Set in Awake, so it points at whichever guide woke last.
	/// </summary>
	public static MoveSetGuide inst;

	void Awake(){
		canv = GetComponent<CanvasRenderer> ();
		inst = this;
		transform.localScale = Vector3.zero;
	}

	public Vector3 goalScale;
	void Update(){
		// Each frame the scale moves Time.deltaTime × 22 of the way to its target: about 37% per
		// frame at 60 fps.
		if (active) {
			transform.localScale = Vector3.Lerp (transform.localScale, goalScale, Time.deltaTime * 22);
		}else{
			transform.localScale = Vector3.Lerp (transform.localScale, Vector3.zero, Time.deltaTime * 22);
		}
	}

	/// <summary>
	/// Returns -2 while hidden. Otherwise it returns the player passed to the last Do.
	/// </summary>
	public int CurrentPlayer(){
		if (!active) {
			return -2;
		}else{
			return _activeplayer;
		}
	}

	public bool Active(){
		return active;
	}

	public void DoFirst(int player){
		if (active) {
			return;
		}
		Do ("controls", player);
	}

	public void Do(string fightername, int player){

		// Calls made while the guide is shown are ignored.
		if (active) {
			return;
		}

		_activeplayer = player;

		if (fightername.Equals ("controls")) {
			index = -1;
			full_controls_help_holder.SetActive (true);
			moveset_holder.SetActive (false);
			StartCoroutine ( Rtn (player) );
		} else {
			// This is -1 if the name is not in fighters.
			index = System.Array.IndexOf (fighters, fightername);
			full_controls_help_holder.SetActive (false);
			moveset_holder.SetActive (true);


			if (fightername.Contains("omen")) {
				messed_up_omen = true;
			}else{
				messed_up_omen = false;
			}

			TextAsset t = Resources.Load<TextAsset> ("Moveset Info/" + fightername.ToLower ());
			Sprite s = Resources.Load<Sprite> ("Characters/" + fightername.ToLower ());

			image.sprite = s;
			name.text = fightername.ToUpper ();
			if (t != null) {
				string[] lines = t.text.Split('\n');
				int loop = 0;
				if (lines.Length > 0) {
					if (lines [0].Contains ("name~")) {
						name.text = lines [0].Substring (5);
						loop = 1;
					}
				}
				int index = 0;
				// Only the next moves.Count lines are scanned. Lines without '/' are skipped but
				// still use up that window.
				for (int i = loop; i < moves.Count + loop; i++) {
					if (i >= lines.Length) {
						continue;
					}
					if (!lines [i].Contains ("/")) {
						continue;
					}
					moves [index].SetActive (true);
					string line = lines [i];
					string[]  splitText = line.Split ('/');
					// The text before the first '/' is a comma list of control tokens. The rest,
					// rejoined with '/', is the description.
					string[] controls = splitText [0].Split (',');
					string description = splitText [1];
					for (int j = 2; j < splitText.Length; j++) {
						description  += "/" + splitText [j];
					}
					moves [index].transform.Find ("Text").GetComponent<Text> ().text = description;
					// Up to five icons per row are set, and slots with no token get "null", which
					// hides every icon.
					for (int k = 0; k < 5; k++) {
						Transform b = moves [index].transform.Find ("Button " + k);
						if (b == null) {
							continue;
						}
						if (controls.Length <= k) {
							b.GetComponent<MoveSetGuide_Button> ().Set ("null");
						} else {
							b.GetComponent<MoveSetGuide_Button> ().Set (controls [k]);
						}
					}
					index++;
				}
				for (; index < moves.Count; index++) {
					moves [index].SetActive (false);
				}
				// When no text resource is found, Rtn is not started and the guide stays hidden.
				StartCoroutine (  Rtn (player)  );
			}
		}
	}



	public string[] fighters;
	public float t = 0;
	private bool active = false;
	private bool messed_up_omen = false;
	private IEnumerator Rtn(int player){
		active = true;
		yield return 1;
		while (!JoystickManager.ButtonDown ("A", player) && !JoystickManager.ButtonDown ("Y", player) && !JoystickManager.ButtonDown ("X", player) && !JoystickManager.ButtonDown ("B", player)) {
			t -= Time.deltaTime;
			if (messed_up_omen) {
				MessUpText (name);
				for (int i = 0; i < moves.Count; i++) {
					MessUpText (moves [i].transform.Find ("Text").GetComponent<Text> ());
				}
			}
			// A stick push past 0.4 steps the index and blocks further steps for 0.2 s.
			if (t <= 0) {
				int add = 0;
				if (Controls.LStick (player).x < -0.4f) {
					add = -1;
				}else{
					if (Controls.LStick (player).x > 0.4f) {
						add = 1;
					}
				}
				if (add != 0) {
					index += add;
					t = 0.2f;
					// With 3 fighters, index 2 stepping right gives 3, which wraps to -1, the
					// controls page. From -1, stepping left gives -2, which wraps to 2.
					if (index < -1) {
						index = fighters.Length - 1;
					}
					if (index >= fighters.Length) {
						index = -1;
					}
					if (index < 0) {
						// active is cleared first because Do returns at once while active. The new
						// page starts its own Rtn.
						active = false;
						Do ("controls", player);
						yield break;
					} else {
						active = false;
						Do (fighters[index], player);
						yield break;
					}
				}
			}
			yield return 1;
		}
		yield return 1;
		active = false;


	}

	/// <summary>
	/// Keeps the length but replaces every character with a random one from codes 33 to 95, because
	/// the upper bound of Random.Range is exclusive. It is called every frame.
	/// </summary>
	private void MessUpText(Text t){
		string newT = string.Empty;
		for (int i = 0; i < t.text.Length; i++) {
			newT += (char)Random.Range (33, 96);
		}
		t.text = newT;
	}

}
