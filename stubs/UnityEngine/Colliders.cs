// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, Rigidbody, ForceMode, Ray, RaycastHit and
// Collision. Shapes are read in the x-y plane (see PhysicsWorld.cs).
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        internal override bool IsEnabled => m_Enabled;

        // The Rigidbody this collider moves with (on its object or a parent), if any.
        internal Rigidbody AttachedBody => go.GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] float m_Radius = 0.5f;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] bool m_UseGravity = true;
        [SerializeField] bool m_IsKinematic;
        [SerializeField] Vector3 m_Velocity = Vector3.zero;

        public float mass { get => m_Mass; set => m_Mass = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }

        /// <summary>
        /// Velocity changes at once here, scaled by Time.deltaTime for Force and Acceleration;
        /// Unity applies added forces in its next physics step with the fixed time step, so
        /// velocity read right after the call is unchanged there. Example: mass 2, Impulse (4,0,0)
        /// adds 2 to velocity.x immediately.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            // A zero or negative mass counts as 1 here, so Force and Impulse are not divided by
            // it.
            float m = m_Mass > 0f ? m_Mass : 1f;
            switch (mode)
            {
                case ForceMode.VelocityChange: m_Velocity += force; break;
                case ForceMode.Impulse: m_Velocity += force * (1f / m); break;
                case ForceMode.Acceleration: m_Velocity += force * Time.deltaTime; break;
                default: m_Velocity += force * (Time.deltaTime / m); break;
            }
        }
    }

    public struct Ray
    {
        Vector3 m_Origin, m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.Normalized; }

        public Vector3 origin => m_Origin;
        public Vector3 direction => m_Direction;
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal float m_Distance;

        public Collider collider => m_Collider;
        // As in Unity: the Rigidbody's transform if the collider moves with one, else the collider's.
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                Rigidbody rb = m_Collider.AttachedBody;
                return rb != null ? rb.transform : m_Collider.transform;
            }
        }
        public Vector3 point => m_Point;
        public float distance => m_Distance;
    }

    public class Collision
    {
        internal GameObject other;
        internal Collider otherCollider;

        public GameObject gameObject => other;
        public Collider collider => otherCollider;
    }
}
