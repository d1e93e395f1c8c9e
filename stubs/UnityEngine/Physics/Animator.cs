// Stand-in for UnityEngine's Animator (the engine is not on this machine): keeps the bool
// parameters and plays the clip events bound with AddEvent when their trigger fires.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // A clip event: when Trigger fires, Method is called Delay scaled seconds later.
        [Serializable]
        public class EventBinding
        {
            public string Trigger;
            public string Method;
            public float Delay;
        }

        private class Pending
        {
            public string Method;
            public float Remaining;
        }

        private static readonly List<Animator> running = new List<Animator>();

        [SerializeField] private List<EventBinding> events = new List<EventBinding>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly HashSet<string> triggers = new HashSet<string>();
        private readonly List<Pending> pending = new List<Pending>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        // A trigger waits for the next animation step, where it starts its clip; until then
        // ResetTrigger takes it back.
        public void SetTrigger(string name)
        {
            triggers.Add(name);
            if (!running.Contains(this))
            {
                running.Add(this);
            }
        }

        public void ResetTrigger(string name)
        {
            triggers.Remove(name);
        }

        // Jumping to a state cuts the clip that was playing, with its events still to come.
        public void Play(string stateName)
        {
            pending.Clear();
        }

        public void AddEvent(string trigger, string method, float delay)
        {
            events.Add(new EventBinding { Trigger = trigger, Method = method, Delay = delay });
        }

        // Once a frame: triggers set since the last step start their events; due events are called.
        // A destroyed animator drops its events; an inactive or disabled one holds them.
        internal static void StepAll()
        {
            foreach (Animator a in running.ToArray())
            {
                if (a == null)
                {
                    running.Remove(a);
                    continue;
                }
                if (!a.enabled || !a.gameObject.activeInHierarchy)
                {
                    continue;
                }
                a.Step();
                if (a.triggers.Count == 0 && a.pending.Count == 0)
                {
                    running.Remove(a);
                }
            }
        }

        internal static void ResetState()
        {
            running.Clear();
        }

        private void Step()
        {
            foreach (Pending p in pending)
            {
                p.Remaining -= Time.deltaTime;
            }
            foreach (string trigger in triggers)
            {
                foreach (EventBinding e in events)
                {
                    if (e.Trigger == trigger)
                    {
                        pending.Add(new Pending { Method = e.Method, Remaining = e.Delay });
                    }
                }
            }
            triggers.Clear();
            foreach (Pending p in pending.ToArray())
            {
                if (p.Remaining <= 1e-5f && pending.Remove(p))
                {
                    Call(p.Method);
                }
            }
        }

        // Like a clip event: the method (no arguments, private too) on every behaviour that has it.
        private void Call(string method)
        {
            foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = null;
                for (Type t = mb.GetType(); t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                        | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                if (m == null || mb == null)
                {
                    continue;
                }
                try
                {
                    m.Invoke(mb, null);
                }
                catch (TargetInvocationException ex)
                {
                    Console.WriteLine("Error: " + ex.InnerException);
                }
            }
        }
    }
}
