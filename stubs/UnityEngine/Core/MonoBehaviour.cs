// Stand-in for UnityEngine's MonoBehaviour (the engine is not on this machine): messages found by
// name through reflection (private ones too, the most derived declaration first) and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        internal bool awoken, live, started;

        static MethodInfo FindMessage(Type type, string name, int argCount)
        {
            if (messages.TryGetValue((type, name, argCount), out var found))
            {
                return found;
            }
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // The match is by name and parameter count only; Unity also checks the
                    // parameter types before it calls a message.
                    if (m.Name == name && m.GetParameters().Length == argCount)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            messages[(type, name, argCount)] = found;
            return found;
        }

        // Calls a message if this behaviour has it; an exception is logged and the frame goes on.
        internal bool Send(string name, params object[] args)
        {
            var m = FindMessage(GetType(), name, args.Length);
            if (m == null)
            {
                return false;
            }
            try
            {
                // Any message that returns an IEnumerator is run as a coroutine here; Unity does
                // this only for Start and some event messages, and reports an error for an Awake
                // or Update coroutine.
                if (m.Invoke(this, args) is IEnumerator routine)
                {
                    StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        // Brings the messages in line with the object's state: Awake once when first active in the
        // hierarchy, OnEnable/OnDisable on each change; coroutines stop when the object goes inactive.
        internal void Refresh()
        {
            if (destroyed)
            {
                return;
            }
            if (!go.activeInHierarchy)
            {
                if (live)
                {
                    live = false;
                    Send("OnDisable");
                    StopAllCoroutines();
                }
                return;
            }
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            bool want = enabled && go.activeInHierarchy && !destroyed;
            if (want && !live)
            {
                live = true;
                Send("OnEnable");
            }
            else if (!want && live)
            {
                live = false;
                Send("OnDisable");
            }
        }

        /// <summary>
        /// Only the IEnumerator form exists: Unity's StartCoroutine and StopCoroutine by method
        /// name, and its Invoke methods, are not in this stub.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            EngineLoop.Coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in EngineLoop.Coroutines)
            {
                if (ReferenceEquals(c.owner, this) && c.root == routine)
                {
                    c.done = true;
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (var c in EngineLoop.Coroutines)
            {
                if (ReferenceEquals(c.owner, this))
                {
                    c.done = true;
                }
            }
        }
    }
}
