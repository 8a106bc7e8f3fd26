using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuitGameButton : MonoBehaviour
{
    public void QuitGame()
    {
        // Ignored while a load is running; the title load starts first, then the game quits.
        if(LoadingScreen.StillLoading() == false)
        {
            LoadingScreen.LoadScene("Title");
            // The load destroys this scene's objects; the root is kept so the wait runs on.
            DontDestroyOnLoad(transform.root.gameObject);
            StartCoroutine(Rtn());
        }
    }
    private IEnumerator Rtn()
    {
        float t = 0.5f;
        // Waits at most 0.5 s for the load before quitting anyway.
        while (t > 0 && LoadingScreen.StillLoading())
        {

            t -= Time.deltaTime;
            yield return 1;
        }
        Application.Quit();
    }
}
