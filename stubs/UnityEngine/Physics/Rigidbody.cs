// Stand-in for Unity's Rigidbody and Rigidbody2D: they hold their settings; a 2D body that is not static moves by
// its velocity each frame (a dynamic one also falls by Physics2D.gravity times its gravityScale).
namespace UnityEngine
{
    /// <summary>
    /// Nothing moves a 3D body here: velocity, forces and gravity only change the stored values,
    /// unlike Unity's Rigidbody, which is simulated.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            float m = mode == ForceMode.Acceleration || mode == ForceMode.VelocityChange ? 1f : mass;
            float dt = mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? 1f : Time.fixedDeltaTime;
            velocity += force * (dt / m);
        }
        public void MovePosition(Vector3 position) => transform.position = position;
        public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float gravityScale { get; set; } = 1f;
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public bool simulated { get; set; } = true;
        public bool freezeRotation { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
        bool sleeping;
        public Vector2 position { get => transform.position; set => MovePosition(value); }
        public float rotation { get => transform.eulerAngles.z; set => MoveRotation(value); }

        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            velocity += force * ((mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime) / mass);
            sleeping = false;
        }
        public void AddTorque(float torque) => AddTorque(torque, ForceMode2D.Force);
        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (bodyType == RigidbodyType2D.Dynamic) angularVelocity += torque * Mathf.Rad2Deg * ((mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime) / mass);
        }
        /// <summary>
        /// This teleports the body at once; Unity moves it there during the next physics step.
        /// </summary>
        public void MovePosition(Vector2 position) => transform.position = new Vector3(position.x, position.y, transform.position.z);
        public void MoveRotation(float angle) => transform.rotation = Quaternion.Euler(0f, 0f, angle);
        public void Sleep() { sleeping = true; velocity = Vector2.zero; angularVelocity = 0f; }
        public void WakeUp() => sleeping = false;

        internal void Step(float dt)
        {
            // Drag, angular drag and constraints are not applied, and a body sleeps only through
            // Sleep; Unity damps velocity by drag, honours constraints and puts still bodies to
            // sleep by itself.
            if (!simulated || sleeping || bodyType == RigidbodyType2D.Static) return;
            if (bodyType == RigidbodyType2D.Dynamic) velocity += Physics2D.gravity * (gravityScale * dt);
            if (velocity != Vector2.zero) transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0f && !freezeRotation) transform.Rotate(0f, 0f, angularVelocity * dt);
        }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum ForceMode2D { Force, Impulse }
    [System.Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
    [System.Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }
}
