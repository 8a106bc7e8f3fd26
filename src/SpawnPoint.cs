/*
 * Instantiates Characters/Spawn/ plus the lowercased fighter name at this point and gives it
 * playerNum. The name is override_spawn_fighter, or FFF.charNames[playerNum] when that is empty.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    public int playerNum = 1;
    public string override_spawn_fighter = string.Empty;
    public bool spawnImmediately = true;
	// Use this for initialization
	void Start ()
    {
        if(spawnImmediately)
            Spawn();
	}

    private void Spawn()
    {
        string fighter = override_spawn_fighter;
        if (fighter.Equals(string.Empty))
            fighter = FFF.charNames[playerNum];
        // A null or empty name spawns nothing.
        if(fighter != null)
            if(fighter.Length > 0)
                if (fighter != string.Empty)
                {
                    GameObject g = Instantiate(Resources.Load<GameObject>("Characters/Spawn/" + fighter.ToLower()), transform.position, Quaternion.identity);
                    g.GetComponent<Fighter>().player = playerNum;
                }
    }
}
