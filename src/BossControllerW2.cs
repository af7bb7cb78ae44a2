using UnityEngine;

/// <summary>
/// The boss object's parts, set in the scene; BossW6 and its states drive them.
/// </summary>
public class BossControllerW2 : MonoBehaviour
{
    public HurtEnnemy hurtZone;
    public Rigidbody2D body;
    public Transform model;
    public Animator anim;
    public Collider2D groundCheck;
    public Collider2D lowGroundCheck;
    public Vector3 startScale;
    public Transform head;
    public Transform leftHand;
    public GameObject bossExplode;
}
