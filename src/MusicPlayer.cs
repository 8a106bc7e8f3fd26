/*
 * Keeps a static list of music players so Silence can stop every active and enabled one at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicPlayer : MonoBehaviour {
    public static List<MusicPlayer> allPlayers;

	void Awake () {
        if (allPlayers == null) {
            allPlayers = new List<MusicPlayer>();
        }
        // Unity's null check treats destroyed players as null, so they are pruned here. i advances
        // only when nothing is removed, so no entry is skipped.
        for (int i = 0; i < allPlayers.Count;) {
            if (allPlayers[i] == null) {
                allPlayers.RemoveAt(i);
            } else {
                i++;
            }
        }
        allPlayers.Add(this);
	}

    public void Stop() {
        GetComponent<AudioSource>().Stop();
    }

    public static void Silence() {
        if (allPlayers == null) {
            return;
        }
        foreach (MusicPlayer m in allPlayers) {
            if (m != null && m.isActiveAndEnabled) {
                m.Stop();
            }
        }
    }

}
