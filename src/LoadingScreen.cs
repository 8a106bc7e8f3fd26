using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene changes of the game: one asynchronous load at a time is followed.
/// </summary>
public static class LoadingScreen
{
    static AsyncOperation loading;

    public static void LoadScene(string name)
    {
        loading = SceneManager.LoadSceneAsync(name);
    }

    /// <summary>
    /// True from LoadScene until the new scene has loaded.
    /// </summary>
    public static bool StillLoading()
    {
        return loading != null && !loading.isDone;
    }
}
