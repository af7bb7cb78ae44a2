// Stand-in for the engine's 3D Rigidbody, ForceMode and Physics.gravity (UnityEngine), as far as ExplodePiece uses them; moved in the physics step.
namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic, useGravity = true;
        public float mass = 1f;

        static float Scale(ForceMode m, float mass)
        {
            return (m == ForceMode.Force || m == ForceMode.Impulse ? 1f / mass : 1f) * (m == ForceMode.Force || m == ForceMode.Acceleration ? Time.fixedDeltaTime : 1f);
        }
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += force * Scale(mode, mass); }
        /// <summary>
        /// Torque is divided by mass here; Unity divides it by the inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += torque * Scale(mode, mass); }
        // Falls off linearly to zero at radius; the explosion is taken upwardsModifier below its position.
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 d = transform.position - position;
            if (radius > 0f && d.magnitude > radius) return;
            Vector3 dir = (d + Vector3.up * upwardsModifier).normalized;
            if (dir == Vector3.zero) dir = Vector3.up;
            AddForce(dir * (force * (radius > 0f ? 1f - d.magnitude / radius : 1f)), mode);
        }

        /// <summary>
        /// No angular drag and no 7 rad/s spin cap here, unlike Unity's defaults.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            transform.position += velocity * dt;
            if (angularVelocity != Vector3.zero) transform.rotation = Quaternion.Euler(angularVelocity * (Mathf.Rad2Deg * dt)) * transform.rotation;
        }
    }
}
