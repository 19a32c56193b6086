// Stand-in for the Unity engine's physics and navigation, plainly: box colliders from position and size,
// contacts when they begin to overlap, a ray test, poses set directly, no forces, agents that move straight.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        /// <summary>Edge lengths of the axis-aligned box around the object's position (the host sets them).</summary>
        public Vector3 size = Vector3.one;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal bool Overlaps(Collider other)
        {
            Vector3 d = transform.position - other.transform.position;
            Vector3 s = (size + other.size) / 2f;
            return System.Math.Abs(d.x) < s.x && System.Math.Abs(d.y) < s.y && System.Math.Abs(d.z) < s.z;
        }

        /// <summary>Distance along the ray to where it enters the box, or -1 when it misses or starts inside.</summary>
        internal float Enter(Vector3 origin, Vector3 direction)
        {
            Vector3 min = transform.position - size / 2f, max = transform.position + size / 2f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (System.Math.Abs(direction[i]) < 1e-8f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i]) return -1;
                    continue;
                }
                float t1 = (min[i] - origin[i]) / direction[i], t2 = (max[i] - origin[i]) / direction[i];
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
            }
            return near > 0 && near <= far ? near : -1;
        }
    }

    public enum RigidbodyConstraints { None, FreezeRotation }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;

        public Quaternion rotation { get { return transform.rotation; } }

        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        // No forces in the stand-in.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
    }

    public class Collision
    {
        internal Collision(Collider other) { collider = other; }

        public Collider collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>The nearest collider the ray crosses, leaving out one that holds its start.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            Vector3 dir = direction.normalized;
            foreach (var c in EngineHost.Colliders())
            {
                float d = c.Enter(origin, dir);
                if (d >= 0 && d < hitInfo.distance) hitInfo = new RaycastHit { collider = c, distance = d };
            }
            return hitInfo.collider != null;
        }
    }

    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        private bool _hasDestination;
        private Vector3 _destination;

        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _hasDestination = true;
            return true;
        }

        /// <summary>Each enabled agent goes straight toward its destination at its speed.</summary>
        internal static void MoveAll(IEnumerable<GameObject> objects)
        {
            foreach (var agent in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<NavMeshAgent>()).ToList())
            {
                if (!agent.enabled || !agent._hasDestination) continue;
                Vector3 toGo = agent._destination - agent.transform.position;
                float step = agent.speed * Time.deltaTime;
                agent.transform.position = toGo.magnitude <= step ? agent._destination : agent.transform.position + toGo.normalized * step;
            }
        }
    }
}
