/*
 * Stores the piece's local position and rotation on Awake and puts them back, with the rigidbody
 * kinematic and still, whenever it is enabled or disabled. Explode releases the 3D rigidbody with
 * an explosion push and a random spin, then hides the piece after a delay.
 */
using UnityEngine;

public class ExplodePiece : MonoBehaviour {
    Vector3 originPos;
    Quaternion originRot;
    Rigidbody body;
	// Use this for initialization
	void Awake () {
        originPos = transform.localPosition;
        originRot = transform.localRotation;
        body = GetComponent<Rigidbody>();
	}
    void OnDisable() {
        body.isKinematic = true;
        body.velocity = Vector3.zero;
        transform.localPosition = originPos;
        transform.localRotation = originRot;
    }
    void OnEnable() {
        body.velocity = Vector3.zero;
        body.isKinematic = true;
        transform.localPosition = originPos;
        transform.localRotation = originRot;
    }
    public void Explode(Vector3 position,float force,float timeBeforeDisable,float torque = 100)
    {
        body.isKinematic = false;
        // The explosion radius of 10 and upward modifier of 3 are fixed; only the force and centre
        // come from the caller.
        body.AddExplosionForce(force, position, 10, 3f);
        Vector3 torq = new Vector3(Random.Range(-torque, torque), Random.Range(-torque, torque), Random.Range(-torque, torque));
        body.AddTorque(torq);
        // Disabling runs OnDisable, which restores the stored pose, so the piece is back in place
        // when it is enabled again.
        Invoke("Disable", timeBeforeDisable);
    }
    void Disable() {
        gameObject.SetActive(false);
    }

}
