// Stand-in for Unity's UnityEngine.Rigidbody, Rigidbody2D, ForceMode and Collision (engine stand-in: body state held, no dynamics).
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        [SerializeField] bool m_IsKinematic;
        [SerializeField] bool m_UseGravity = true;
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_MaxAngularVelocity = 7f;
        Vector3 m_Velocity;
        Vector3 m_AngularVelocity;

        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public bool useGravity { set { m_UseGravity = value; } }
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public float maxAngularVelocity { set { m_MaxAngularVelocity = value; } }
        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = Vector3.ClampMagnitude(value, m_MaxAngularVelocity); }
        }

        Vector3 Change(Vector3 amount, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return amount * (Time.fixedDeltaTime / m_Mass);
                case ForceMode.Acceleration: return amount * Time.fixedDeltaTime;
                case ForceMode.Impulse: return amount / m_Mass;
                default: return amount;
            }
        }

        /// <summary>
        /// In Force and Impulse modes the torque is divided by mass here, as a force would be;
        /// Unity divides torque by the body's inertia tensor, so the angular velocity that results
        /// differs from Unity's.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!m_IsKinematic) angularVelocity = m_AngularVelocity + Change(torque, mode);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            AddTorque(transform.TransformDirection(torque), mode);
        }
    }

    public class Rigidbody2D : Component
    {
        [SerializeField] bool m_IsKinematic;
        Vector2 m_Velocity;

        public bool isKinematic { get { return m_IsKinematic; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
    }
}
