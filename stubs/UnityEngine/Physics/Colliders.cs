// Stand-in for UnityEngine's Collider, BoxCollider and SphereCollider (the engine is not on this
// machine): shapes in world space for Physics.Raycast and the trigger events of Physics.StepTriggers.
using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // World shape, refreshed by UpdateWorld before each use: centre and a bounding sphere.
        internal Vector3 worldCenter;
        internal float boundRadius;
        internal bool listens;

        internal abstract void UpdateWorld();

        // Distance along the ray to the surface; false when missed or when the origin is inside.
        internal abstract bool Raycast(Ray ray, out float distance);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal readonly Vector3[] axes = new Vector3[3];
        internal readonly float[] half = new float[3];

        internal override void UpdateWorld()
        {
            Vector3 s = transform.lossyScale;
            worldCenter = transform.TransformPoint(center);
            Quaternion r = transform.rotation;
            axes[0] = r * new Vector3(1f, 0f, 0f);
            axes[1] = r * new Vector3(0f, 1f, 0f);
            axes[2] = r * new Vector3(0f, 0f, 1f);
            half[0] = Math.Abs(size.x * s.x) * 0.5f;
            half[1] = Math.Abs(size.y * s.y) * 0.5f;
            half[2] = Math.Abs(size.z * s.z) * 0.5f;
            boundRadius = MathF.Sqrt(half[0] * half[0] + half[1] * half[1] + half[2] * half[2]);
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            UpdateWorld();
            distance = 0f;
            // Slab test in the box's own (turned) frame; half holds the scaled extents.
            Vector3 rel = ray.origin - worldCenter;
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = Vector3.Dot(rel, axes[i]);
                float di = Vector3.Dot(ray.direction, axes[i]);
                if (Math.Abs(di) < 1e-8f)
                {
                    if (Math.Abs(oi) > half[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-half[i] - oi) / di;
                float t2 = (half[i] - oi) / di;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax)
                {
                    return false;
                }
            }
            if (tMin < 0f)
            {
                return false;
            }
            distance = tMin;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override void UpdateWorld()
        {
            Vector3 s = transform.lossyScale;
            worldCenter = transform.TransformPoint(center);
            boundRadius = Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            UpdateWorld();
            distance = 0f;
            Vector3 oc = ray.origin - worldCenter;
            float b = Vector3.Dot(oc, ray.direction);
            float c = Vector3.Dot(oc, oc) - boundRadius * boundRadius;
            float disc = b * b - c;
            if (c < 0f || disc < 0f)
            {
                return false;
            }
            float t = -b - MathF.Sqrt(disc);
            if (t < 0f)
            {
                return false;
            }
            distance = t;
            return true;
        }
    }
}
