// Stand-in for UnityEngine's Object (the engine is not on this machine): null semantics, names,
// instance ids, Instantiate with a serializer-like field copy, Destroy and the Find helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string objName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objName; }
            set { objName = value; }
        }

        public int GetInstanceID()
        {
            return id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : false;
        }

        public override int GetHashCode()
        {
            return id;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }
            EngineLoop.QueueDestroy(obj, Time.now + t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // No scene is ever switched; EngineLoop.Reset removes these objects like the others.
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in EngineLoop.Scene)
            {
                if (go.IsAsset || !go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T g)
                {
                    found.Add(g);
                }
                foreach (var c in go.components)
                {
                    if (c is T t)
                    {
                        found.Add(t);
                    }
                }
            }
            return found.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent);
        }

        static Object Clone(Object original, Transform parent)
        {
            // A null original throws a NullReferenceException here, where Unity throws an
            // ArgumentException. Any Object that is neither a GameObject nor a Component, such as
            // a ScriptableObject, fails this cast, though Unity clones it.
            var srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            EngineLoop.Hold++;
            try
            {
                root = CloneTree(srcRoot, parent, map);
                root.name = srcRoot.name + "(Clone)";
                foreach (var pair in map)
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                    }
                }
            }
            finally
            {
                EngineLoop.Hold--;
            }
            if (EngineLoop.Hold == 0)
            {
                root.RefreshTree();
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name);
            map[src] = g;
            if (src.transform is RectTransform)
            {
                g.AddComponent(typeof(RectTransform));
            }
            map[src.transform] = g.transform;
            g.tag = src.tag;
            g.activeSelfField = src.activeSelf;
            g.transform.CopyLocal(src.transform);
            if (parent != null)
            {
                g.transform.SetParent(parent, false);
            }
            foreach (var c in src.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (var child in src.transform.children)
            {
                CloneTree(child.gameObject, g.transform, map);
            }
            return g;
        }

        // Unity's serializer keeps public or [SerializeField] instance fields of the types it knows.
        static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && CanSerialize(f.FieldType);
        }

        static bool CanSerialize(Type t)
        {
            // Every value type passes here, so a struct without [Serializable] is copied into the
            // clone. Unity's serializer leaves such a field at its default.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                // Jagged arrays such as int[][], and lists of arrays or lists, pass these
                // recursive checks, though Unity's serializer does not keep nested collections.
                return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return CanSerialize(t.GetGenericArguments()[0]);
            }
            return IsSerializableClass(t);
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (IsSerialized(f))
                    {
                        yield return f;
                    }
                }
            }
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(type))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map));
            }
        }

        static object CopyValue(object v, Type t, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || t.IsValueType)
            {
                return v;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out var c) ? c : o;
            }
            if (v is Array a)
            {
                var elem = t.GetElementType();
                var r = Array.CreateInstance(elem, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    r.SetValue(CopyValue(a.GetValue(i), elem, map), i);
                }
                return r;
            }
            if (v is IList list)
            {
                var elem = t.GetGenericArguments()[0];
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in list)
                {
                    r.Add(CopyValue(e, elem, map));
                }
                return r;
            }
            // The copy takes the value's runtime type, so a subclass instance survives. Unity's
            // serializer, without [SerializeReference], rebuilds the field as its declared type.
            var copy = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, copy, v.GetType(), map);
            return copy;
        }

        // A new component's null serialized lists, arrays and [Serializable] objects start empty.
        internal static void InitSerialized(Component c)
        {
            foreach (var f in SerializedFields(c.GetType()))
            {
                var t = f.FieldType;
                if (f.GetValue(c) != null || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                {
                    continue;
                }
                if (t.IsArray)
                {
                    f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (!t.IsValueType)
                {
                    f.SetValue(c, Activator.CreateInstance(t, true));
                }
            }
        }
    }
}
