// Stand-in for Unity's SceneManagement (UnityEngine.SceneManagement): named scenes, loaded at the start of the next frame.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        /// <summary>
        /// This stub has only Single; Unity's LoadSceneMode also has Additive.
        /// </summary>
        Single = 0
    }

    public struct Scene
    {
        readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name
        {
            get { return sceneName ?? ""; }
        }
    }

    public static class SceneManager
    {
        /// <summary>
        /// Raised after a load, once the old roots are gone; the host builds the scene's objects here.
        /// </summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static Scene active = new Scene("");
        static string pending;
        static readonly List<AsyncOperation> waiting = new List<AsyncOperation>();

        public static Scene GetActiveScene()
        {
            return active;
        }

        /// <summary>
        /// Takes effect at the start of the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pending = sceneName;
            AsyncOperation op = new AsyncOperation();
            waiting.Add(op);
            return op;
        }

        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            foreach (AsyncOperation op in waiting)
            {
                if (!op.allowSceneActivation)
                {
                    return;
                }
            }
            string name = pending;
            pending = null;
            LoadNow(name);
        }

        internal static void LoadNow(string name)
        {
            foreach (GameObject g in Engine.objects.ToArray())
            {
                if (!g.isDead && g.tr.parentTr == null && !g.keepOnLoad)
                {
                    Engine.DestroyNow(g);
                }
            }
            active = new Scene(name);
            Engine.levelTime = 0;
            foreach (AsyncOperation op in waiting)
            {
                op.isDone = true;
            }
            waiting.Clear();
            if (sceneLoaded == null)
            {
                return;
            }
            foreach (System.Delegate d in sceneLoaded.GetInvocationList())
            {
                try
                {
                    ((UnityAction<Scene, LoadSceneMode>)d)(active, LoadSceneMode.Single);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void Reset()
        {
            active = new Scene("");
            pending = null;
            waiting.Clear();
            sceneLoaded = null;
        }
    }
}
