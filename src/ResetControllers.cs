/*
 * Resets JoystickManager on each scene load unless DONTRESET is set; that flag skips a single
 * reset and clears itself. ResetScreen clears the flag and loads character select, so that load
 * resets controllers.
 */
using UnityEngine;

public class ResetControllers : MonoBehaviour
{
    public static bool DONTRESET = false;
    public int[] controllers = new int[] { -1, -1, -1, -1, -1 };

    private void Awake()
    {
        if(DONTRESET)
        {
            DONTRESET = false;
        } else
            JoystickManager.Reset();
    }

    private void Update()
    {
        
    }

    public void ResetScreen()
    {
        DONTRESET = false;
        LoadingScreen.LoadScene("CharacterSelect");
        
    }
}
