// Stand-in for the Unity engine: sphere colliders, ray casts and trigger enters.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        /// <summary>
        /// Every collider here is a sphere with this radius and center offset. The center is not
        /// rotated or scaled by the transform, and no box or mesh shapes exist, unlike Unity.
        /// </summary>
        public float radius = 0.5f;
        public bool isTrigger;
        public Vector3 center;

        internal Vector3 worldCenter => transform.position + center;
    }

    public class SphereCollider : Collider { }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        static readonly HashSet<(int, int)> touching = new HashSet<(int, int)>();

        internal static void Clear() => touching.Clear();

        static Collider[] Colliders() => Engine.FindAll<Collider>().Where(c => c.enabled).ToArray();

        /// <summary>
        /// The nearest collider the ray enters within the distance and mask; one that holds the
        /// origin is skipped.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1)
        {
            // The default mask of -1 includes every layer, while Unity's default leaves out the
            // Ignore Raycast layer.
            hitInfo = default;
            Vector3 d = direction.normalized;
            if (d == Vector3.zero)
                return false;
            float best = float.MaxValue;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                Vector3 toCenter = c.worldCenter - origin;
                float r2 = c.radius * c.radius;
                if (Vector3.Dot(toCenter, toCenter) <= r2)
                    continue;
                float along = Vector3.Dot(toCenter, d);
                float miss2 = Vector3.Dot(toCenter, toCenter) - along * along;
                if (along < 0 || miss2 > r2)
                    continue;
                float t = along - Mathf.Sqrt(r2 - miss2);
                if (t > maxDistance || t >= best)
                    continue;
                best = t;
                Vector3 point = origin + d * t;
                hitInfo = new RaycastHit { collider = c, point = point, normal = (point - c.worldCenter).normalized, distance = t };
            }
            return best < float.MaxValue;
        }

        /// <summary>Two overlapping colliders, one a trigger: OnTriggerEnter on both, once.</summary>
        internal static void Step()
        {
            // Only enter events are raised. There is no OnTriggerStay or OnTriggerExit, and no
            // Rigidbody is needed on either side, unlike Unity.
            Collider[] all = Colliders();
            var now = new HashSet<(int, int)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject
                        || Vector3.Distance(a.worldCenter, b.worldCenter) >= a.radius + b.radius)
                        continue;
                    now.Add((a.id, b.id));
                    if (touching.Contains((a.id, b.id)))
                        continue;
                    Enter(a, b);
                    Enter(b, a);
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Enter(Collider self, Collider other)
        {
            if (self.destroyed)
                return;
            foreach (MonoBehaviour mb in self.gameObject.GetComponents<MonoBehaviour>())
                if (mb.isActiveAndEnabled)
                    Engine.Call(mb, "OnTriggerEnter", other, true);
        }
    }
}
