/*
 * Keeps a per-player color table in a static instance. GetColor maps player 1 to index 0, and
 * returns clear when no instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterColors : MonoBehaviour{
	public Color[] colors;
	public static CharacterColors inst;

	void Awake(){
		inst = this;
	}

    public static Color GetColor(int player){
        int pnum = player-1;
        if (inst == null) { return Color.clear; }
        return inst.colors[pnum];
    }
}
