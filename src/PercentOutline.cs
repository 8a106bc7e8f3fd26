/*
 * Copies the parent Text's string every LateUpdate, after PercentBar has set it in Update,
 * coloured in the player's colour or black.
 */
using UnityEngine;
using UnityEngine.UI;

public class PercentOutline : MonoBehaviour
{
    Text parent;
    Text tex;
    PercentBar pbParent;
    public bool setColor = true;
    void Start()
    {
        pbParent = GetComponentInParent<PercentBar>();
        // PercentBar's player starts at 1, so subtract one to index the colours.
        var c = CharacterColors.inst.colors[pbParent.player - 1];
        if (setColor)
        {
            GetComponent<Text>().color = c;
        }
        else
        {
            GetComponent<Text>().color = Color.black;
        }
        parent = transform.parent.GetComponent<Text>();
        GetComponent<Text>().text = parent.text;
        tex = GetComponent<Text>();
    }

    void LateUpdate()
    {
        tex.text = parent.text;
    }
}
