/*
 * Drives a pooled boss rocket. Init sets its speed, turn rate, lifetime and flags, and schedules
 * Kill after the lifetime and EnableCol after one second. OnDisable cancels both timers, so Init
 * must run after every spawn. FixedUpdate pushes the rocket along its local up and, when
 * auto-aiming, turns it toward the player. Collisions, some triggers, player contact through
 * HurtEnnemy, or the timer all end in Kill. Kill may spawn an explosion and hands the rocket back
 * to Pooly.
 */
using UnityEngine;

public class BossW6_Rocket : MonoBehaviour
{
	private Rigidbody2D body;

	[Header("Direction")] 
	public bool autoAim;
	public bool hurt;
	public bool shouldExplode;

	private Collider2D col;

	[Header("Explosion")] public Transform explosionPrefab;
	private HurtEnnemy hurtEnemy;
	public float moveSpeed = 5F;
	public float rotateSpeed = 60;
	public float lifeTime = 10;

	private void Awake()
	{
		body = GetComponent<Rigidbody2D>();
		col = GetComponent<Collider2D>();
		hurtEnemy = GetComponent<HurtEnnemy>();
		// The collider starts off. EnableCol turns it on only for hurting rockets, and OnDisable
		// turns it off again for the next spawn.
		col.enabled = false;
		if (hurtEnemy)
		{
			hurtEnemy.OnPlayerEnter += Hurt;
		}
	}

	void OnEnable()
	{
		if(BossW6.instance && BossW6.instance.shootMissileSound)BossW6.instance.shootMissileSound.Play();
	}

	public void Init(float lifeDuration, float speed, float rotationSpeed, bool isHurting, bool isAutoAim, bool explodeAtKill)
	{
		lifeTime = lifeDuration;
		hurt = isHurting;
		autoAim = isAutoAim;
		moveSpeed = speed;
		rotateSpeed = rotationSpeed;
		shouldExplode = explodeAtKill;
		Invoke("Kill", lifeTime);
		Invoke("EnableCol", 1);
	}

	void OnDisable()
	{
		col.enabled = false;
		CancelInvoke();
	}

	void EnableCol()
	{
		if (hurt)
		{
			col.enabled = true;
		}
	}


	private void FixedUpdate()
	{
		if (autoAim && Manager.MasterGame.player != null)
		{
			Vector2 direction = (Manager.MasterGame.player.transform.position - transform.position);
			// The dot product with the rocket's right side tells which side the player is on. For
			// a rocket facing up with the player 5 units to its right, the dot is 5 > 0. Rotation
			// then drops by 60 × 0.02 = 1.2 degrees in a 0.02 s step, turning it clockwise toward
			// the player. A dot of exactly zero keeps the heading.
			var diff = Vector2.Dot(transform.right, direction);

			if (diff > 0)
			{
				body.MoveRotation(body.rotation - rotateSpeed * Time.fixedDeltaTime);
			}
			else if (diff < 0)
			{
				body.MoveRotation(body.rotation + rotateSpeed * Time.fixedDeltaTime);
			}
		}

		body.velocity = transform.up * moveSpeed;
	}


	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("playerHurtZone"))
		{
			Kill();
			return;
		}

		if (other.gameObject.layer == LayerMask.NameToLayer("ground") ||
		    other.gameObject.layer == LayerMask.NameToLayer("oneWayCollider"))
		{
			Kill();
			return;
		}

		if (other.GetComponent<HurtEnnemy>())
		{
			other.GetComponent<HurtEnnemy>().Hurt();
			Kill();
			return;
		}
	}

	private void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.GetComponent<enemy>() != null)
		{
			col.gameObject.GetComponent<enemy>().Hurt();
			Debug.Log("enemy");
			Kill();
			return;
		}

		if (col.gameObject.CompareTag("Boss"))
		{
			BossW6.instance.ShowShield();
		}

		Kill();
	}

	public void Hurt(PlayerManager player = null)
	{
		Kill();
	}

	void Kill()
	{
		CancelInvoke();
        // An inactive rocket has already been despawned, so a second Kill (a hit and the timer,
        // say) spawns and despawns nothing.
        if (!gameObject.activeSelf) return;
        if (explosionPrefab && shouldExplode)
		{
			Ez.Pooly.Pooly.Spawn(explosionPrefab, transform.position, Quaternion.identity);
		}

		Ez.Pooly.Pooly.Despawn(transform);
	}
}
