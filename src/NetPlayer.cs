/*
 * Syncs character-select state between networked game instances. Update steps two enumerators by
 * hand each frame, and the char-select one sends its state every t_sync_characterselect seconds
 * while a CharSelect exists. Messages travel as a type tag plus JSON: clients send them to the
 * server as Commands, and the server sends them out as ClientRpcs. ReceiveJSON hands each message
 * to the handler for its type, and those handlers change only remote players' state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

public class NetPlayer : NetworkBehaviour {

    public float t_sync_fighter = 0.1f;
    public float t_sync_characterselect = 0.1f;

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    private List<IEnumerator> rtns = new List<IEnumerator>();
    void Start() {
        rtns.Add(SyncFighterRtn());
        rtns.Add(SyncCharSelectRtn());
    }

    void Update() {
        // The enumerators advance once per frame here rather than running as Unity coroutines.
        for (int i = 0; i < rtns.Count; i++) {
            rtns[i].MoveNext();
        }
    }

    private IEnumerator SyncFighterRtn() {
        while (true) {
            float t = t_sync_fighter;
            while (t > 0) {
                yield return 1;
                t -= Time.deltaTime;
            }
        }
    }

    private IEnumerator SyncCharSelectRtn() {
        while (true) {
            float t = t_sync_characterselect;
            while (t > 0) {
                yield return 1;
                t -= Time.deltaTime;
            }

            if (CharSelect.inst != null) {

                List<Joystick> joys = JoystickManager.GetConnectedJoysticks();
                for (int i = 0; i < joys.Count; i++) {
                    // A local joystick with no network id yet gets playerControllerId plus its own
                    // id.
                    if (!joys[i].type.Equals("remote")) {
                        if (joys[i].nid < 0) {
                            joys[i].nid = playerControllerId + joys[i].id;
                        }
                    }
                }

                SyncCharSelect scs = new SyncCharSelect();
                scs.charNames = FFF.charNames;
                // The arrays hold one entry per player, read from the connected joysticks in
                // order.
                scs.joystickTypes = new string[JoystickManager.NumPlayers()];
                scs.joystickNids = new int[JoystickManager.NumPlayers()];
                for (int i = 0; i < scs.joystickTypes.Length; i++) {
                    scs.joystickTypes[i] = JoystickManager.GetConnectedJoysticks()[i].type;
                    scs.joystickNids[i] = JoystickManager.GetConnectedJoysticks()[i].nid;
                }
                SendJSON("SyncCharSelect", JsonUtility.ToJson(scs));

                for (int i = 0; i < Hand.allHands.Count; i++) {
                    SyncHand sh = new SyncHand();
                    sh.id = Hand.allHands[i].playerNum;
                    sh.pos = Hand.allHands[i].transform.position;
                    SendJSON("SyncHand", JsonUtility.ToJson(sh));
                }

                for (int i = 0; i < PlayerSelectBox.allPlayers.Count; i++) {
                    SyncPlayerBox spb = new SyncPlayerBox();
                    spb.playerNum = PlayerSelectBox.allPlayers[i].playerNum;
                    spb.charString = PlayerSelectBox.allPlayers[i].charString;
                    spb.tag = FFF.tags[PlayerSelectBox.allPlayers[i].playerNum];
                    SendJSON("SyncPlayerBox", JsonUtility.ToJson(spb));					
				}


			}
        }
    }

    private void SendJSON(string typ, string js) {
        // A client sends to the server. The server, which is also a client on the host, sends to
        // all clients, and RpcJSON drops it there.
        if (!isServer) {
            CmdJSON(typ, js);
        } else {
            RpcJSON(typ, js);
        }
    }

    [ClientRpc]
    private void RpcJSON(string typ, string js) {
        if (isServer)
            return;
        ReceiveJSON(typ, js, false); //Host should NEVER receive a jsonrpc
    }

    [Command]
    private void CmdJSON(string typ, string js) {
        if (!isServer)
            return;
        ReceiveJSON(typ, js, true);
    }

    private void ReceiveJSON(string typ, string js, bool host) {
        // Unknown type tags are ignored. host is true only on the Command path.
        switch (typ) {
            case "SyncCharSelect":
			DoSyncCharSelect (JsonUtility.FromJson<SyncCharSelect> (js), host);
                break;
            case "SyncHand":
			DoSyncHand (JsonUtility.FromJson<SyncHand> (js), host);
                break;
            case "SyncPlayerBox":
			DoSyncPlayerBox (JsonUtility.FromJson<SyncPlayerBox> (js), host);
                break;
            default:
                break;
        }
    }

    public static bool PlayerIsLocal(int p) {
        // Player numbers start at 1, so player 2 maps to joystick index 1. Numbers below 1, or
        // with no joystick, count as local.
        int f = p - 1;
        if (f >= 0) {
            if (JoystickManager.GetConnectedJoysticks().Count > f) {
                return !(JoystickManager.GetConnectedJoysticks()[f] is Joystick_Remote);
            } else {
                return true;
            }
        } else {
            return true;
        }
    }

    private void DoSyncPlayerBox(SyncPlayerBox spb, bool host) {
        if (!PlayerIsLocal(spb.playerNum)) {
            for (int i = 0; i < PlayerSelectBox.allPlayers.Count; i++) {
                PlayerSelectBox psb = PlayerSelectBox.allPlayers[i];
                if (psb.playerNum == spb.playerNum) {
                    psb.charString = spb.charString;
                    FFF.tags[spb.playerNum] = spb.tag;
                }
            }
        }
    }

    private void DoSyncCharSelect(SyncCharSelect scs, bool host) {
        // A missing name array, or one shorter than 5, is replaced by an empty array of 5.
        if (FFF.charNames == null || FFF.charNames.Length < 5) {
            FFF.charNames = new string[5];
        }
        if (scs == null || scs.joystickTypes == null || scs.joystickNids == null) {
            return;
        }
        // Only pairs present in both arrays are used.
        int count = Math.Min(scs.joystickTypes.Length, scs.joystickNids.Length);
        for (int i = 0; i < count; i++) {
            int overwrite_specify = -1;
            // A client passes each entry's own slot to overwrite. The host passes -1.
            if (!host) {
                overwrite_specify = i;
            }

            int j = JoystickManager.ConnectRemote(scs.joystickNids[i], scs.joystickTypes[i], overwrite_specify);

            // The returned slot gets the sender's name only if the slot is in range and the sender
            // sent a name for that entry.
            if (j >= 0 && j < FFF.charNames.Length) {
                if (scs.charNames != null && scs.charNames.Length > i) {
                    FFF.charNames[j] = scs.charNames[i];
				}
			}
        }
	}

	private void DoSyncHand(SyncHand sh, bool host){
		Debug.Log (" sh " + sh.id + " pos " + sh.pos + PlayerIsLocal(sh.id));
		// Only the first hand of a remote player is moved.
		if(!PlayerIsLocal(sh.id)){
			for (int i = 0; i < Hand.allHands.Count; i++) {
				if (Hand.allHands [i].playerNum == sh.id) {
					Hand.allHands [i].transform.position = sh.pos;
					break;
				}
			}
		}
	}

	/// <summary>
	/// These classes are the JSON payloads sent through JsonUtility.
	/// </summary>
	[Serializable]
	private class SyncCharSelect {
		public string[] charNames;
		public string[] joystickTypes;
		public int[] joystickNids;
	}

	[Serializable]
	private class SyncHand {
		public int id;
		public Vector2 pos;
	}

	[Serializable]
	private class SyncPlayerBox {
		public int playerNum;
		public string charString;
		public string tag;
	}

    [Serializable]
    private class SyncControl {
        public int nid;
        public string axis;
        public float value;
    }
}
