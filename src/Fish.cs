/*
 * Swims a fish around the area of a BoxCollider2D with a self-repeating tween loop. Start picks
 * the first target, and each move's completion picks the next, so no Update is needed. Each leg
 * turns the model toward the side of the target and moves the fish there at a speed-based rate. A
 * collider is required, because col is read without a check.
 */
using UnityEngine;
using DG.Tweening;

public class Fish : MonoBehaviour
{

    public float speed;
    public bool useArea = false;
    public bool Attack = false;
    BoxCollider2D col;
    Vector3 target;
    public float turnTime = 2;
    public float flipDuration = .8f;
    public GameObject fish;
    public Transform model;
    float initRotation;
    public Vector2 mult;
    public Vector3 offset;
    void Start()
    {
        col = GetComponent<BoxCollider2D>();
        if(col == null)
            useArea = false;

        initRotation = model.localEulerAngles.y;
        TurnToNextTarget();
    }
	
	void Update()
    {
    }

    void TurnToNextTarget()
    {
        // The first leg picks a random sign (±1) for each axis. After that x flips every leg, so
        // the fish alternates sides, while y stays random.
        if(mult.x == 0)
            mult = new Vector2((Random.Range(0,2) - .5f) * 2, (Random.Range(0,2) - .5f) * 2);
        else
            mult = new Vector2(-mult.x, (Random.Range(0,2) - .5f) * 2);

        // The x distance is a quarter to a half of the collider width, so a width of 8 gives 2 to
        // 4 units in the mult.x direction. The target is measured from this transform plus the
        // collider offset, not from the fish.
        offset = new Vector3(Random.Range(col.size.x/4, col.size.x/2) * mult.x, Random.Range(0, col.size.y/2) * mult.y, 0) + (Vector3)col.offset;
        target = transform.position + offset;
        float newAngle = initRotation;
        // Mirroring the starting yaw faces the model left when the target lies left of the fish.
        if(target.x < fish.transform.position.x)
            newAngle = -newAngle;
        model.DOLocalRotate(Vector3.up * newAngle, turnTime).SetEase(Ease.InOutSine);
        MoveToTarget();
    }

    void MoveToTarget()
    {
        // The DOMove speed is in units per second, and its completion picks the next target, which
        // keeps the loop going.
        fish.transform.DOMove(target, speed).SetSpeedBased().SetEase(Ease.InOutSine).OnComplete(() => TurnToNextTarget());
        Vector3 dir = (target - fish.transform.position).normalized;
        Quaternion rot = Quaternion.LookRotation(dir);
        fish.transform.DORotateQuaternion(rot, flipDuration).SetEase(Ease.InOutSine);

    }
}
