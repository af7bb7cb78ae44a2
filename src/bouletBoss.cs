/*
 * Instantiated boss projectile. It spawns a start effect 2 units back on z. On touching ground or
 * the player hurt zone, or after 3 s, it spawns an end effect and destroys itself. A player hit
 * also plays the boss laugh.
 */
using UnityEngine;

public class bouletBoss : MonoBehaviour
{
	public GameObject explosionStart;
	public GameObject explosionEnd;
	// Start is called before the first frame update
	void Start()
	{
		Invoke("Detruire", 3f);
		Instantiate(explosionStart, transform.position - Vector3.forward * 2, transform.rotation);
	}

	void Detruire()
	{
		Instantiate(explosionEnd, transform.position, transform.rotation);
		Destroy(this.gameObject);
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("playerHurtZone"))
		{
			// The cast requires Boss.instance to be a BossW1.
			BossW1 laBoss = (BossW1)Boss.instance;
			laBoss.laugh2Sound.Play();
		}
		if (other.gameObject.layer == LayerMask.NameToLayer("playerHurtZone")||other.gameObject.layer == LayerMask.NameToLayer("ground"))
		{
			Detruire();
		}
	}
}
