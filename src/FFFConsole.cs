/*
 * Routes every Unity log message, plus lines typed by the player, onto a UI Text, where each entry
 * lives for five seconds. Entries show only while typing mode is on; the backtick key opens typing
 * mode and Escape closes it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FFFConsole : MonoBehaviour {
	public static FFFConsole inst;
	Text text;
	List<string> logs = new List<string>();
	List<float> timers = new List<float>();
	bool typing;
	string typed = string.Empty;
	void Awake () {
		text = GetComponent<Text>();
		inst = this;
		Application.logMessageReceived += (line, stack, type) => Log(line);
	}

	public static bool Active () {
		return inst != null && inst.typing;
	}

	void Update () {
		for (int i=0; i<timers.Count; i++) {
			timers[i] -= Time.deltaTime;
		}

		string s = string.Empty;
		for (int i=0; i<logs.Count; i++) {
			if (timers[i] > 0) {
				s = s + logs[i] + "\n";
			}
		}

		text.text = s;

		// Outside typing mode the text is blanked, so the log stays hidden.
		if (!typing) {
			text.text = string.Empty;
			if (Input.GetKeyDown("`")) {
				typing = true;
			}
		}
		else {
			string t = typed;
			// Blinks the cursor: the sine is negative half the time, so the cursor flips about
			// every 0.31 seconds.
			if (Mathf.Sin(Time.timeSinceLevelLoad*10f) < 0f) {
				t += "_";
			}
			text.text = t + "\n" + text.text;
			// Backspace deletes the last character; Return sends the line to the log and clears it.
			foreach (char c in Input.inputString) {
				if (c == '\b') {
					if (typed.Length > 0) {
						typed = typed.Substring(0, typed.Length - 1);
					}
				}
				else if (c == '\n' || c == '\r') {
					Log(typed);
					typed = string.Empty;
				}
				else {
					typed += c;
				}
			}
			if (Input.GetKeyDown("escape")) {
				typing = false;
			}
		}
	}

	/// <summary>
	/// Each entry gets its own countdown, so the logs and timers lists stay index-aligned.
	/// </summary>
	public void Log (string s) {
		logs.Add(s);
		timers.Add(5f);
	}
}
