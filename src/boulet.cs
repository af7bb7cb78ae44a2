/*
 * A pooled cannonball. It hurts an enemy it hits, and explodes and despawns on that, on a player
 * hurt zone, on ground, on any collision when immediateDestroy is set, or 4 s after spawn with
 * autoDestroy.
 */
using UnityEngine;

public class boulet : MonoBehaviour
{
    public GameObject explosion;
    [HideInInspector]
    public Vector2 dir;
    [HideInInspector]
    public Vector3 lastPos = Vector3.zero;
    public bool immediateDestroy = true;

	public bool autoDestroy = true;
	
    // Armed on every spawn: the pool reuses the ball, and its last life's position is forgotten.
    void OnEnable()
    {
	    lastPos = Vector3.zero;
	    if(autoDestroy)Invoke("Detruire", 4f);
    }

	private void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.GetComponent<enemy>() != null)
		{
			col.gameObject.GetComponent<enemy>().Hurt();
			Detruire();
			return;
		}	
		// With immediateDestroy off, non-enemy collisions let the ball go on.
		if(immediateDestroy)Detruire();
	}

	void Detruire()
	{
		// Clears the pending 4 s call so a despawned ball cannot explode again later.
		CancelInvoke("Detruire");
		Ez.Pooly.Pooly.Spawn(explosion.transform, transform.position, transform.rotation);
		Ez.Pooly.Pooly.Despawn(transform);
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("playerHurtZone"))
		{
			Detruire();
		}
		
		if (other.gameObject.layer == LayerMask.NameToLayer("ground")|| other.gameObject.layer == LayerMask.NameToLayer("oneWayCollider"))
		{
			Detruire();
		}
	}


    private void LateUpdate()
    {

        // A zero lastPos means no position is stored yet, so dir keeps its old value on the first
        // frame after spawn. dir is the movement since the last frame.
        if (lastPos!= Vector3.zero)
        {
            dir = transform.position - lastPos;
        }



        lastPos = transform.position;
    }
}
