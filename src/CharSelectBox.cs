/*
 * One portrait on the select grid. It loads its sprite from Resources by name and joins the static
 * allChars list unless its name is empty. It shows its highlight while highlighting is set or
 * selectTimer runs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CharSelectBox : MonoBehaviour{
	public GameObject highlight;
	public Image charSprite;
    public string charName = "lettuce";
	public static List<CharSelectBox> allChars;
    public Font font;
    private BoxCollider2D col;
    public bool highlighting = false;
    public float selectTimer = 0f;

    public BoxCollider2D Col(){ return col; }

	void Awake(){
		highlight = transform.Find("Highlight").gameObject;
		// Each box's Awake replaces the shared list. For boxes present at scene load, all Awakes
		// run before any Start, so the list ends up holding every named box.
		allChars = new List<CharSelectBox>();

        SetChar(charName);

        col = this.GetComponent<BoxCollider2D>();

	}

    void Start(){
    	if (!charName.Equals(String.Empty)){ 
    		allChars.Add(this);
    	}
    }

    public void SetChar(string n){
        charName = n;
        charSprite.sprite = Resources.Load<Sprite>("Characters/" +n.ToLower());
        // An empty name gets the "prevent" sprite, shrunk, faded and darkened halfway to black.
        if (n.Equals(String.Empty)){
            charSprite.sprite = Resources.Load<Sprite>("prevent");
            GetComponentInChildren<UnityEngine.UI.Mask>().enabled = false;
            charSprite.transform.localPosition = Vector3.zero;
            charSprite.transform.localScale *= 0.55f;
            FTools.SetAlpha(charSprite, 0.7f);
            foreach (Image i in GetComponentsInChildren<Image>()){
                i.color = Color.Lerp(i.color, Color.black, 0.5f);
            }
        }
    }
	
	void Update () {

		highlight.SetActive(highlighting);
		// Cleared after use, so other code must set it every frame to keep the highlight on.
		highlighting = false;

        if (selectTimer > 0f) {
            // Flickers in 1/12 s steps: selectTimer 0.2 gives step 2 and forces the highlight on,
            // while 0.15 gives step 1 and leaves it as set above.
            int i = Mathf.FloorToInt(selectTimer * 12f);
            if (i % 2 == 0) {
                highlight.SetActive(true);
            }


            selectTimer -= Time.deltaTime;
        }

        
	}
}
