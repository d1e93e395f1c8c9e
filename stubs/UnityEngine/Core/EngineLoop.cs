// Stand-in for the engine's player loop (the engine is not on this machine): runs frames of a fixed
// step, loads a scene built in code, keeps the prefab assets apart and tears the world down.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FixedStep = 1f / 60f;

        internal static readonly List<GameObject> Scene = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly List<Func<bool>> tickers = new List<Func<bool>>();
        static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();

        // While above zero (a scene load or a clone in progress) no message is sent.
        internal static int Hold;

        public static bool CreatingAssets { get; set; }

        public static void Step()
        {
            // Every frame here advances Time by FixedStep, 1/60 second of game time, whereas in
            // Unity a frame's deltaTime follows the real frame rate.
            Time.Advance(FixedStep);
            foreach (var b in Behaviours())
            {
                if (b.live && !b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            }
            foreach (var b in Behaviours())
            {
                if (b.live && b.started)
                {
                    b.Send("Update");
                }
            }
            foreach (var c in Coroutines.ToArray())
            {
                if (!c.done && c.owner.destroyed)
                {
                    c.done = true;
                }
                if (!c.done && c.Ready())
                {
                    c.Advance();
                }
            }
            Coroutines.RemoveAll(c => c.done);
            foreach (var tick in tickers.ToArray())
            {
                bool keep = false;
                try
                {
                    keep = tick();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
                if (!keep)
                {
                    tickers.Remove(tick);
                }
            }
            Animator.StepAll();
            AI.NavMeshAgent.StepAll();
            Physics.StepTriggers();
            foreach (var b in Behaviours())
            {
                if (b.live && b.started)
                {
                    b.Send("LateUpdate");
                }
            }
            while (true)
            {
                int i = destroys.FindIndex(d => d.due <= Time.now);
                if (i < 0)
                {
                    break;
                }
                var obj = destroys[i].obj;
                destroys.RemoveAt(i);
                DestroyNow(obj);
            }
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / (double)FixedStep - 1e-6);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        public static void LoadScene(Action build)
        {
            Hold++;
            try
            {
                build();
            }
            finally
            {
                Hold--;
            }
            foreach (var go in Scene.ToArray())
            {
                go.RefreshSelf();
            }
        }

        public static void AddTicker(Func<bool> tick)
        {
            tickers.Add(tick);
        }

        public static void Reset()
        {
            foreach (var go in Scene)
            {
                go.destroyed = true;
                foreach (var c in go.components)
                {
                    c.destroyed = true;
                }
            }
            Scene.Clear();
            Coroutines.Clear();
            tickers.Clear();
            destroys.Clear();
            Hold = 0;
            CreatingAssets = false;
            Time.Reset();
            Input.ResetState();
            EventSystem.ResetState();
            Physics.ResetState();
            Animator.ResetState();
            Resources.ResetState();
            PlayerPrefs.ResetState();
            Application.ResetState();
            AudioListener.ResetState();
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in Scene)
            {
                if (go.activeInHierarchy && !go.IsAsset)
                {
                    foreach (var c in go.components)
                    {
                        if (c is MonoBehaviour b)
                        {
                            list.Add(b);
                        }
                    }
                }
            }
            return list;
        }

        internal static void QueueDestroy(Object obj, double due)
        {
            destroys.Add((obj, due));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                go.Subtree(all);
                foreach (var g in all)
                {
                    foreach (var c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour b)
                        {
                            Disable(b);
                        }
                    }
                }
                foreach (var g in all)
                {
                    foreach (var c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour b && b.awoken)
                        {
                            b.Send("OnDestroy");
                        }
                    }
                }
                if (go.transform.parentT != null)
                {
                    go.transform.parentT.children.Remove(go.transform);
                }
                foreach (var g in all)
                {
                    g.destroyed = true;
                    foreach (var c in g.components)
                    {
                        c.destroyed = true;
                    }
                    Scene.Remove(g);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour b)
                {
                    Disable(b);
                    if (b.awoken)
                    {
                        b.Send("OnDestroy");
                    }
                }
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Disable(MonoBehaviour b)
        {
            if (b.live)
            {
                b.live = false;
                b.Send("OnDisable");
            }
            b.StopAllCoroutines();
        }
    }
}
