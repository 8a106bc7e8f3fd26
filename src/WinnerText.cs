/*
 * Singleton UI text. DoWin fills it with WINNER and, a second later, the winner's name. Update
 * clears it while a character select exists or no win is flagged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WinnerText : MonoBehaviour {

    Text text;

    public static WinnerText inst;

    private void Awake()
    {
        text = GetComponent<Text>();
        inst = this;
    }
    private void Update()
    {
        if (CharSelect.inst != null || !FFF.WIN)
        {
            text.text = string.Empty;
        }
    }
    public IEnumerator DoWin(string winner)
    {
        text.text = "WINNER";
        yield return new WaitForSeconds(1f);
        text.text += "\n" + winner;
        yield break;
    }
}
