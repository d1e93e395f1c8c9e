// Stand-in for UnityEngine's Physics, Ray and RaycastHit (the engine is not on this machine):
// raycasts against the scene's colliders and the per-frame trigger enter/exit messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin { get; set; }
        /// <summary>
        /// Setting direction stores the vector as given, while Unity's setter normalizes it; in
        /// this stub only the constructor normalizes.
        /// </summary>
        public Vector3 direction { get; set; }

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        /// <summary>
        /// This gives the collider's transform, while Unity gives the attached Rigidbody's
        /// transform when there is one.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        private class Pair
        {
            public Collider a;
            public Collider b;
            public int step;
        }

        // Overlapping pairs keyed by the two instance ids, with the last step that saw them.
        private static readonly Dictionary<long, Pair> overlaps = new Dictionary<long, Pair>();
        private static int stepCount;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Type[] colliderArg = { typeof(Collider) };

        // Nearest enabled collider of an active scene object along the ray, triggers included.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            // There are no layers here, so every collider can be hit, unlike Unity's default mask,
            // which skips the Ignore Raycast layer.
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!IsLive(c) || !c.Raycast(ray, out float d) || d >= best)
                {
                    continue;
                }
                best = d;
                hitInfo.collider = c;
                hitInfo.distance = d;
                hitInfo.point = ray.GetPoint(d);
            }
            return hitInfo.collider != null;
        }

        // Once a frame: OnTriggerEnter for pairs that began to overlap, OnTriggerExit for pairs that
        // stopped while both colliders still live (a collider that went away ends its pairs quietly).
        internal static void StepTriggers()
        {
            List<Collider> live = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (IsLive(c))
                {
                    c.UpdateWorld();
                    c.listens = Listens(c.gameObject);
                    live.Add(c);
                }
            }
            // Sweep along x over the bounding spheres, so far-apart pairs are never looked at.
            live.Sort((p, q) => (p.worldCenter.x - p.boundRadius).CompareTo(q.worldCenter.x - q.boundRadius));

            stepCount++;
            var enters = new List<(Collider a, Collider b)>();
            var exits = new List<(Collider a, Collider b)>();
            for (int i = 0; i < live.Count; i++)
            {
                Collider a = live[i];
                float maxX = a.worldCenter.x + a.boundRadius;
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider b = live[j];
                    if (b.worldCenter.x - b.boundRadius > maxX)
                    {
                        break;
                    }
                    // No Rigidbody is needed for a pair to fire here, while Unity sends trigger
                    // messages only when one of the two colliders has a Rigidbody.
                    if (!(a.isTrigger || b.isTrigger) || !(a.listens || b.listens)
                        || ReferenceEquals(a.gameObject, b.gameObject) || !Overlaps(a, b))
                    {
                        continue;
                    }
                    long key = Key(a, b);
                    if (overlaps.TryGetValue(key, out Pair pair))
                    {
                        pair.step = stepCount;
                    }
                    else
                    {
                        overlaps[key] = new Pair { a = a, b = b, step = stepCount };
                        enters.Add((a, b));
                    }
                }
            }
            foreach (var entry in overlaps)
            {
                Pair pair = entry.Value;
                if (pair.step != stepCount)
                {
                    overlaps.Remove(entry.Key);
                    if (IsLive(pair.a) && IsLive(pair.b))
                    {
                        exits.Add((pair.a, pair.b));
                    }
                }
            }

            foreach (var (a, b) in exits)
            {
                Send(a.gameObject, "OnTriggerExit", b);
                Send(b.gameObject, "OnTriggerExit", a);
            }
            foreach (var (a, b) in enters)
            {
                Send(a.gameObject, "OnTriggerEnter", b);
                Send(b.gameObject, "OnTriggerEnter", a);
            }
        }

        internal static void ResetState()
        {
            overlaps.Clear();
        }

        private static bool IsLive(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        private static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID();
            int y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        private static bool Overlaps(Collider a, Collider b)
        {
            float r = a.boundRadius + b.boundRadius;
            if ((a.worldCenter - b.worldCenter).sqrMagnitude > r * r)
            {
                return false;
            }
            if (a is BoxCollider boxA)
            {
                return b is BoxCollider boxB ? BoxBox(boxA, boxB) : BoxSphere(boxA, b);
            }
            return b is BoxCollider box ? BoxSphere(box, a) : true;
        }

        // Closest point of the box to the sphere's centre, in the box's turned frame.
        private static bool BoxSphere(BoxCollider box, Collider sphere)
        {
            Vector3 rel = sphere.worldCenter - box.worldCenter;
            float sq = 0f;
            for (int i = 0; i < 3; i++)
            {
                float p = Vector3.Dot(rel, box.axes[i]);
                float outside = Math.Abs(p) - box.half[i];
                if (outside > 0f)
                {
                    sq += outside * outside;
                }
            }
            return sq <= sphere.boundRadius * sphere.boundRadius;
        }

        // Separating axes: the 3 + 3 face normals and their 9 cross products.
        private static bool BoxBox(BoxCollider a, BoxCollider b)
        {
            Vector3 t = b.worldCenter - a.worldCenter;
            for (int k = 0; k < 15; k++)
            {
                Vector3 axis = k < 3 ? a.axes[k] : k < 6 ? b.axes[k - 3] : Vector3.Cross(a.axes[(k - 6) / 3], b.axes[(k - 6) % 3]);
                if (axis.sqrMagnitude < 1e-8f)
                {
                    continue;
                }
                float ra = 0f;
                float rb = 0f;
                for (int i = 0; i < 3; i++)
                {
                    ra += Math.Abs(Vector3.Dot(a.axes[i], axis)) * a.half[i];
                    rb += Math.Abs(Vector3.Dot(b.axes[i], axis)) * b.half[i];
                }
                if (Math.Abs(Vector3.Dot(t, axis)) > ra + rb)
                {
                    return false;
                }
            }
            return true;
        }

        private static bool Listens(GameObject go)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                Type type = mb.GetType();
                if (Find(type, "OnTriggerEnter") != null || Find(type, "OnTriggerExit") != null)
                {
                    return true;
                }
            }
            return false;
        }

        private static void Send(GameObject go, string message, Collider other)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = Find(mb.GetType(), message);
                // Disabled behaviours are skipped here, unlike Unity, which also sends trigger
                // messages to disabled MonoBehaviours.
                if (method == null || mb == null || !mb.enabled || !mb.gameObject.activeInHierarchy)
                {
                    continue;
                }
                try
                {
                    method.Invoke(mb, new object[] { other });
                }
                catch (TargetInvocationException ex)
                {
                    Console.WriteLine("Error: " + ex.InnerException);
                }
            }
        }

        // The most-derived declaration of the message, private ones too, cached per type.
        private static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly, null, colliderArg, null);
            }
            methods[(type, name)] = found;
            return found;
        }
    }
}
