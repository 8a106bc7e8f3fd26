/*
 * Loads scene_to_load when Return is pressed, then disables itself so it loads only once.
 */
using UnityEngine;

public class ConceptTitleCard : MonoBehaviour{

    public string scene_to_load = string.Empty;

	void Start(){
		
	}

    void Update() {
        if (Input.GetKeyDown(KeyCode.Return)) {
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene_to_load);
            enabled = false;
        }
    }
}
