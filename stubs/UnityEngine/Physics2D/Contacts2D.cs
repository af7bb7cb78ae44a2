// Stand-in for the engine's 2D query and contact results (UnityEngine RaycastHit2D, Collision2D, ContactPoint2D).
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Vector2 point, normal;
        public float distance, fraction;
        public Collider2D collider;

        public Transform transform { get { return collider ? collider.transform : null; } }
        public Rigidbody2D rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
        public static implicit operator bool(RaycastHit2D h) { return h.collider != null; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point, normal;
        public float separation;
        public Collider2D collider, otherCollider;
    }

    public class Collision2D
    {
        // collider: the other side; otherCollider: the receiver's own collider.
        public Collider2D collider, otherCollider;
        public Vector2 relativeVelocity;
        public ContactPoint2D[] contacts;

        /// <summary>
        /// These give the collider's own object, while Unity's give the attached Rigidbody2D's
        /// object when the collider has one.
        /// </summary>
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
    }
}
