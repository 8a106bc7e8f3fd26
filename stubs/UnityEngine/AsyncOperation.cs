// Stand-in for Unity's AsyncOperation (UnityEngine): done once the scene load it stands for has happened.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// While false, the load waits.
        /// </summary>
        public bool allowSceneActivation = true;

        public bool isDone { get; internal set; }
    }
}
