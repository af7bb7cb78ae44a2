// Stand-in for the engine's Rigidbody2D (UnityEngine): plain state moved by Physics2D's step; kinematic bodies move by their velocity without gravity.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, where resting bodies also fall asleep on their own, a body here sleeps only
    /// through Sleep, and nothing in this stub wakes it except setting velocity or calling AddForce
    /// or AddTorque.
    /// </summary>
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public float gravityScale = 1f, mass = 1f, angularVelocity;
        public bool simulated = true;
        Vector2 vel;
        bool sleeping, rotPending;
        float moveRot;

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }
        public Vector2 velocity { get { return vel; } set { vel = value; sleeping = false; } }
        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
        }

        public void MoveRotation(float angle) { moveRot = angle; rotPending = true; }
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
        }
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            angularVelocity += torque / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
            sleeping = false;
        }
        public void Sleep() { sleeping = true; vel = Vector2.zero; angularVelocity = 0f; }
        public bool IsSleeping() { return sleeping; }

        // One fixed step: scripted moves, gravity (dynamic only), velocity and angular velocity.
        internal void Integrate(float dt)
        {
            if (!simulated || bodyType == RigidbodyType2D.Static) return;
            if (rotPending) { rotation = moveRot; rotPending = false; }
            if (sleeping) return;
            if (bodyType == RigidbodyType2D.Dynamic) vel += Physics2D.gravity * gravityScale * dt;
            if (vel.x != 0f || vel.y != 0f) position += vel * dt;
            if (angularVelocity != 0f) rotation += angularVelocity * dt;
        }
    }
}
