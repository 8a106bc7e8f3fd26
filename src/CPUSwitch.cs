/*
 * Runs one player slot's CPU control in the menu. Each frame it reads that player's joystick from
 * JoystickManager. An empty slot shows "CPU" only when it is the next slot to fill, and a click
 * adds a CPU of types[0]. A Joystick_CPU shows its cpu_type, and a click cycles to the next type.
 * A human joystick hides the holder.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CPUSwitch : MonoBehaviour{
	public int player = 1;
	public GameObject holder;
	public List<string> types;
	public MenuButton mainbtn;
	private Text mainbtntext;

	void Awake(){
		mainbtntext = mainbtn.GetComponent<Text>();
	}

	void Update () {
		Joystick j = JoystickManager.GetPlayerJoystick(player);
		if (j == null){
			if (JoystickManager.NumPlayers() == player-1){
				mainbtntext.text = "CPU";
				holder.SetActive(true);
				if (mainbtn.click){
					JoystickManager.AddCPU(types[0]);
				}
				
				float alpha = 0.5f;
				if (mainbtn.overlapping.Count > 0){
					alpha = 1f;
				}
				FTools.MoveAlphaToward(mainbtntext, alpha, Time.deltaTime * 4f);
			}else{
				holder.SetActive(false);
			}
			
		}else if (j is Joystick_CPU){
			Joystick_CPU cpu = (Joystick_CPU)j;
			int index = -1;
			if (types.Contains(cpu.cpu_type)){
				index = types.IndexOf(cpu.cpu_type);
			}
			mainbtntext.text = cpu.cpu_type;
			holder.SetActive(true);
			if (mainbtn.click){
				index += 1;
				// Wraps past the end: with 3 types, index 2 becomes 3 and then 0. A cpu_type
				// missing from the list starts at -1, so a click picks types[0].
				if (index >= types.Count){ index -= types.Count; }
				mainbtntext.text = types[index];
				cpu.cpu_type = types[index];
			}
			
			float alpha = 0.5f;
			if (mainbtn.overlapping.Count > 0){
				alpha = 1f;
			}
			FTools.MoveAlphaToward(mainbtntext, alpha, Time.deltaTime * 4f);
		}else{
			holder.SetActive(false);
		}
	}
}
