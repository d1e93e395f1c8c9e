// Stand-in for UnityEngine.Events (the engine is not on this machine): events that keep the
// listeners added from code and call them in order. Listeners live in a [NonSerialized] field,
// so a copy made by Object.Instantiate starts without them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized]
        private List<UnityAction> calls;

        public void AddListener(UnityAction call)
        {
            if (calls == null)
            {
                calls = new List<UnityAction>();
            }
            calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            calls?.RemoveAll(c => c == call);
        }

        public void RemoveAllListeners()
        {
            calls?.Clear();
        }

        public void Invoke()
        {
            if (calls == null)
            {
                return;
            }
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized]
        private List<UnityAction<T0>> calls;

        public void AddListener(UnityAction<T0> call)
        {
            if (calls == null)
            {
                calls = new List<UnityAction<T0>>();
            }
            calls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            calls?.RemoveAll(c => c == call);
        }

        public void RemoveAllListeners()
        {
            calls?.Clear();
        }

        public void Invoke(T0 arg0)
        {
            if (calls == null)
            {
                return;
            }
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
