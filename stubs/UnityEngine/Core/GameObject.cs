// Stand-in for UnityEngine's GameObject (the engine is not on this machine): components, tag,
// activation (which drives the behaviours' messages) and the static finders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        readonly bool asset;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            asset = EngineLoop.CreatingAssets;
            transform = new Transform();
            transform.go = this;
            components.Add(transform);
            if (!asset)
            {
                EngineLoop.Scene.Add(this);
            }
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform { get; private set; }

        public GameObject gameObject => this;

        public string tag { get; set; } = "Untagged";

        public bool CompareTag(string t)
        {
            return tag == t;
        }

        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy => activeSelfField && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

        // A prefab asset, or something parented under one: it never runs in the scene.
        internal bool IsAsset => asset || (transform.parentT != null && transform.parentT.gameObject.IsAsset);

        public void SetActive(bool value)
        {
            if (activeSelfField == value)
            {
                return;
            }
            activeSelfField = value;
            RefreshTree();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                }
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            InitSerialized(c);
            if (c is MonoBehaviour b && CanRun)
            {
                b.Refresh();
            }
            return c;
        }

        void ReplaceTransform(Transform t)
        {
            var old = transform;
            t.go = this;
            t.CopyLocal(old);
            t.parentT = old.parentT;
            if (t.parentT != null)
            {
                t.parentT.children[t.parentT.children.IndexOf(old)] = t;
            }
            t.children.AddRange(old.children);
            foreach (var child in t.children)
            {
                child.parentT = t;
            }
            old.destroyed = true;
            components[0] = t;
            transform = t;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        // Depth first, self first, active objects only unless includeInactive.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return default(T);
            }
            var found = GetComponent<T>();
            foreach (var child in transform.children)
            {
                if (found != null)
                {
                    break;
                }
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
            }
            return found;
        }

        public static GameObject Find(string name)
        {
            foreach (var go in EngineLoop.Scene)
            {
                // A name containing '/' is compared whole against each object's name here, while
                // Unity's GameObject.Find reads it as a path and walks down the hierarchy.
                if (go.name == name && go.activeInHierarchy && !go.IsAsset)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (var go in EngineLoop.Scene)
            {
                // A tag that is not defined gives an empty array in this stub, unlike Unity, which
                // throws a UnityException.
                if (go.tag == tag && go.activeInHierarchy && !go.IsAsset)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }

        // Messages run only for scene objects, outside a scene load or a clone in progress.
        internal bool CanRun => EngineLoop.Hold == 0 && !destroyed && !IsAsset;

        internal void RefreshTree()
        {
            RefreshSelf();
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.RefreshTree();
            }
        }

        internal void RefreshSelf()
        {
            if (!CanRun)
            {
                return;
            }
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    b.Refresh();
                }
            }
        }

        internal void Subtree(List<GameObject> into)
        {
            into.Add(this);
            foreach (var child in transform.children)
            {
                child.gameObject.Subtree(into);
            }
        }
    }
}
