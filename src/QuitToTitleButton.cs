/*
 * Plays a low-pitched sound and loads the title scene.
 */
using UnityEngine;

public class QuitToTitleButton : MonoBehaviour
{
    public void Quit()
    {
        AudioSource aud = FTools.PlaySound("go1", 0.4f);
        aud.pitch = 0.6f;
        LoadingScreen.LoadScene("Title");
    }
}
