// Stand-in for the Unity engine's physics queries (not the real engine): box colliders and ray/box casts done as plain
// axis-aligned geometry on the colliders alive in the scene (rotation ignored, triggers included, as the engine's default).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    /// <summary>
    /// Unity's RaycastHit2D also carries fraction, centroid, rigidbody and transform. This stub has
    /// only point, normal, distance and collider.
    /// </summary>
    public struct RaycastHit2D
    {
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // World axis-aligned box.
        public abstract Bounds bounds { get; }

        // The position itself when inside, otherwise the nearest point of the box.
        public Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // The box stays aligned to the world axes whatever the transform's rotation, so a
                // rotated collider is measured as if it were unrotated. Unity's bounds are the
                // world axis-aligned box that encloses the rotated collider.
                return new Bounds(transform.position + Vector3.Scale(center, s), Geometry.Abs(Vector3.Scale(size, s)));
            }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        // World axis-aligned box, flat in z at the transform's depth.
        public abstract Bounds bounds { get; }

        public Vector2 ClosestPoint(Vector2 position)
        {
            Bounds b = bounds;
            return new Vector2(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 p = transform.position;
                Vector2 c = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
                return new Bounds(new Vector3(c.x, c.y, p.z), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public static class Physics
    {
        // Nearest collider whose box the ray enters within maxDistance; a ray starting inside a box does not hit it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            // Only this full overload exists here, with maxDistance and layerMask required. Unity
            // also offers shorter overloads with default values, and a QueryTriggerInteraction
            // argument.
            hitInfo = default;
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0)
                return false;
            float best = float.PositiveInfinity;
            foreach (Collider c in Geometry.Live<Collider>())
            {
                if (!c.enabled || !Geometry.InMask(c, layerMask))
                    continue;
                Bounds b = c.bounds;
                float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
                float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
                if (!Geometry.Slab(o, d, lo, hi, out float t, out int axis) || t <= 0 || t > maxDistance || t >= best)
                    continue;
                best = t;
                float[] n = new float[3];
                n[axis] = d[axis] > 0 ? -1 : 1;
                hitInfo = new RaycastHit { point = origin + dir * t, normal = new Vector3(n[0], n[1], n[2]), distance = t, collider = c };
            }
            return hitInfo.collider != null;
        }
    }

    public static class Physics2D
    {
        public const int AllLayers = -1;

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
        {
            Collider2D[] all = OverlapBoxAll(point, size, angle, layerMask, minDepth, maxDepth);
            return all.Length > 0 ? all[0] : null;
        }

        // Colliders whose box touches the query box; angle is ignored.
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
        {
            Vector2 half = Geometry.Abs(size) / 2f;
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in Candidates(layerMask, minDepth, maxDepth))
            {
                Bounds b = c.bounds;
                if (point.x - half.x <= b.max.x && point.x + half.x >= b.min.x && point.y - half.y <= b.max.y && point.y + half.y >= b.min.y)
                    found.Add(c);
            }
            return found.ToArray();
        }

        // Sweeps the box along direction; the first collider met wins. A collider already overlapping at the start
        // is hit at distance 0.
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
        {
            Vector2 dir = direction.normalized;
            Vector2 half = Geometry.Abs(size) / 2f;
            RaycastHit2D hit = default;
            float best = float.PositiveInfinity;
            foreach (Collider2D c in Candidates(layerMask, minDepth, maxDepth))
            {
                Bounds b = c.bounds;
                float[] lo = { b.min.x - half.x, b.min.y - half.y }, hi = { b.max.x + half.x, b.max.y + half.y };
                float[] o = { origin.x, origin.y }, d = { dir.x, dir.y };
                float t;
                Vector2 normal;
                if (o[0] >= lo[0] && o[0] <= hi[0] && o[1] >= lo[1] && o[1] <= hi[1])
                {
                    t = 0;
                    normal = -dir;
                }
                else
                {
                    if (dir.sqrMagnitude == 0 || !Geometry.Slab(o, d, lo, hi, out t, out int axis) || t < 0 || t > distance)
                        continue;
                    normal = axis == 0 ? new Vector2(d[0] > 0 ? -1 : 1, 0) : new Vector2(0, d[1] > 0 ? -1 : 1);
                }
                if (t >= best)
                    continue;
                best = t;
                Vector2 centroid = origin + dir * t;
                hit = new RaycastHit2D { point = c.ClosestPoint(centroid), normal = normal, distance = t, collider = c };
            }
            return hit;
        }

        static IEnumerable<Collider2D> Candidates(int layerMask, float minDepth, float maxDepth)
        {
            foreach (Collider2D c in Geometry.Live<Collider2D>())
            {
                if (!c.isActiveAndEnabled || !Geometry.InMask(c, layerMask))
                    continue;
                float z = c.transform.position.z;
                if (z >= minDepth && z <= maxDepth)
                    yield return c;
            }
        }
    }

    static class Geometry
    {
        public static IEnumerable<T> Live<T>() where T : Component => Object.FindObjectsOfType<T>();

        public static bool InMask(Component c, int layerMask) => (layerMask & (1 << c.gameObject.layer)) != 0;

        public static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        public static Vector2 Abs(Vector2 v) => new Vector2(Math.Abs(v.x), Math.Abs(v.y));

        // Ray against a box: entry distance and the axis of the face entered. False when the ray misses or the box
        // lies behind the origin; the entry distance is negative when the origin is inside.
        public static bool Slab(float[] origin, float[] dir, float[] lo, float[] hi, out float tEnter, out int axis)
        {
            tEnter = float.NegativeInfinity;
            float tExit = float.PositiveInfinity;
            axis = 0;
            for (int i = 0; i < origin.Length; i++)
            {
                if (dir[i] == 0)
                {
                    if (origin[i] < lo[i] || origin[i] > hi[i])
                        return false;
                    continue;
                }
                float t1 = (lo[i] - origin[i]) / dir[i];
                float t2 = (hi[i] - origin[i]) / dir[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tEnter) { tEnter = t1; axis = i; }
                if (t2 < tExit) tExit = t2;
            }
            return tEnter <= tExit && tExit >= 0;
        }
    }
}
