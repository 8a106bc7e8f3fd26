// Stand-in for Unity's Coroutine, YieldInstruction and WaitForSeconds (UnityEngine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// A running routine: WaitForSeconds waits scaled time, a nested IEnumerator runs inside it,
    /// a Coroutine or AsyncOperation is waited for, anything else resumes next frame.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        int resumeFrame;
        double resumeTime;
        object waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            this.owner = owner;
            stack.Push(root);
        }

        internal bool Ready()
        {
            if (Engine.frameCount < resumeFrame || Engine.time < resumeTime - 1e-6)
            {
                return false;
            }
            Coroutine other = waitFor as Coroutine;
            if (other != null && !other.done)
            {
                return false;
            }
            AsyncOperation op = waitFor as AsyncOperation;
            if (op != null && !op.isDone)
            {
                return false;
            }
            return true;
        }

        internal void Step()
        {
            waitFor = null;
            resumeTime = 0;
            while (!done)
            {
                IEnumerator e = stack.Peek();
                bool moved;
                try
                {
                    moved = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    done = true;
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        done = true;
                    }
                    continue;
                }
                object y = e.Current;
                resumeFrame = Engine.frameCount + 1;
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    stack.Push(nested);
                    continue;
                }
                WaitForSeconds w = y as WaitForSeconds;
                if (w != null)
                {
                    resumeTime = Engine.time + w.seconds;
                }
                else if (y is Coroutine || y is AsyncOperation)
                {
                    waitFor = y;
                }
                return;
            }
        }
    }
}
