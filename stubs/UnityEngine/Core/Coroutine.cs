// Stand-in for UnityEngine's Coroutine, YieldInstruction, WaitForSeconds and AsyncOperation (the
// engine is not on this machine): a coroutine steps its enumerator, nested ones first, and waits
// for the next frame, scaled seconds, an operation or another coroutine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Unity's AsyncOperation also has a completed event, allowSceneActivation and priority, none
    /// of which exist here; isDone and progress change only when set from inside this assembly.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }

        public virtual float progress { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        int waitFrame;
        double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            switch (wait)
            {
                case WaitForSeconds _:
                    return Time.frameCount > waitFrame && Time.now >= until;
                case AsyncOperation op:
                    return op.isDone;
                case Coroutine c:
                    return c.done;
                default:
                    return Time.frameCount > waitFrame;
            }
        }

        internal void Advance()
        {
            while (stack.Count > 0)
            {
                var e = stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                    done = true;
                    return;
                }
                if (done)
                {
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                if (e.Current is IEnumerator inner)
                {
                    stack.Push(inner);
                    continue;
                }
                wait = e.Current;
                waitFrame = Time.frameCount;
                if (wait is WaitForSeconds w)
                {
                    until = Time.now + w.seconds;
                }
                return;
            }
            done = true;
        }
    }
}
