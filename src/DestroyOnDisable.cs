/*
 * Destroys this GameObject whenever the component or its object becomes disabled.
 */
using UnityEngine;

public class DestroyOnDisable : MonoBehaviour{

	void Start(){
		
	}

    private void Update() {
        
    }

    private void OnDisable() {
        Destroy(gameObject);
    }
}
