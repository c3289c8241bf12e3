// Stand-in for the engine (UnityEngine): a 2D body moved each frame by its velocity, gravity and
// angular velocity (degrees per second). Inertia is taken equal to the mass; no collisions.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public partial class Rigidbody2D : Component
    {
        private Vector2 _force;
        private float _torque;

        public Vector2 velocity { get; set; }

        public float angularVelocity { get; set; }

        public float gravityScale { get; set; } = 1f;

        public float mass { get; set; } = 1f;

        public bool isKinematic { get; set; }

        public bool freezeRotation { get; set; }

        /// <summary>In local space.</summary>
        public Vector2 centerOfMass { get; set; }

        /// <summary>A Force acts over the next frame; an Impulse changes the velocity at once.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force / mass;
            }
            else
            {
                _force += force;
            }
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                angularVelocity += torque / mass * Mathf.Rad2Deg;
            }
            else
            {
                _torque += torque;
            }
        }

        internal override void EngineUpdate(float deltaTime)
        {
            if (isKinematic)
            {
                _force = Vector2.zero;
                _torque = 0f;
            }
            else
            {
                velocity += (Physics2D.gravity * gravityScale + _force / mass) * deltaTime;
                angularVelocity += _torque / mass * Mathf.Rad2Deg * deltaTime;
                _force = Vector2.zero;
                _torque = 0f;
            }
            transform.position += (Vector3)(velocity * deltaTime);
            if (!freezeRotation && angularVelocity != 0f)
            {
                transform.rotation = transform.rotation * Quaternion.AngleAxis(angularVelocity * deltaTime, Vector3.forward);
            }
        }
    }
}
