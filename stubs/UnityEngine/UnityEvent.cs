// Stand-in for Unity's Events (UnityEngine.Events): UnityEvent and the UnityAction delegates.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// A listener set in the Inspector: the method of that name on the target's scripts.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        public GameObject target;
        public string method;
    }

    /// <summary>
    /// Persistent calls are serialized (a prefab lists them as "calls"); listeners added at run
    /// time are not, so a clone starts with none of those.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        public List<PersistentCall> calls = new List<PersistentCall>();
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            foreach (PersistentCall c in calls)
            {
                c.target.SendMessage(c.method, SendMessageOptions.RequireReceiver);
            }
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}
