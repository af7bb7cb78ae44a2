/*
 * A walking enemy that counts toward the level's enemy total and takes damage through child
 * HurtEnnemy zones. Start attaches a VisibleObject to its renderer. After a 2 s start-up, Update
 * moves it only while it is visible, casting a line ahead to turn at walls and other enemies. Hurt
 * removes energy with a short invulnerability and calls die at zero. OnDisable reports the kill
 * and raises OnDest.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;

public class enemy : MonoBehaviour
{
	public GameObject EnemyObject;
	public GameObject explosion;

	public Transform testStart;
	public Transform testEnd;

	public bool againstWall;
	public bool walking;
	public Animator anim;
	public GameObject model;
	public Transform dummyContainer;
	/// <summary>
	/// Each zone's OnPlayerEnter is wired to Hurt in Awake.
	/// </summary>
	HurtEnnemy[] ennemyHurtZone;
	Rigidbody2D body;
	float flipTimer;
	public Action OnHurt;
	public Action OnDie;

	public AudioClip deathSound;
	public AudioClip hurtSound;

	/// <summary>
	/// Static, so any listener hears about every enemy that gets disabled.
	/// </summary>
	public static Action<GameObject> OnDest;
	VisibleObject vo;
	bool hasVisibleObject;
	public bool forceUpdateWhenInvisible = false;

	public int energy = 1;
	public float speed = 1;
	public int facing = 1;
	private bool canHurt = true;
	private static readonly int state_Hurt = Animator.StringToHash("Hurt");
	public float rightAngle = 120;
	public float leftAngle = -60;
	public bool autoFlip = true;

	[Range(0,1)]
	public float deathSoundVolume = 1;
	[Range(0,1)]
	public float hurtSoundVolume = 1;
	public bool countInScore = true;

	[Tooltip("A renseigner si on veut l'explosion centrée sur un autre transform que l'ennemi")]
	public Transform explosionOverrideSpawnPosition;

	void Awake()
	{
		ennemyHurtZone = GetComponentsInChildren<HurtEnnemy>();
		if(ennemyHurtZone != null)
		{
			foreach (var item in ennemyHurtZone)
			{
				item.OnPlayerEnter += Hurt;
			}
		}

	}
	void OnDisable()
	{
		// Unity also calls OnDisable when an object is destroyed, so this pairs with the
		// enemyTotal increment in Start each time the enemy is disabled.
		if(Manager.MasterGame && countInScore)
		{
			Manager.MasterGame.KillEnemy();
		}
		if(OnDest != null)
			OnDest(gameObject);
	}

	/// <summary>
	/// False for the first 2 s after Start; during that time Update walks the enemy even when it is
	/// off-screen.
	/// </summary>
	bool init;
    IEnumerator Start()
    {
    	if(countInScore)
	    	Manager.MasterGame.enemyTotal++;
        if(anim == null)
            anim = GetComponentInChildren<Animator>();
        body = GetComponent<Rigidbody2D>();

        if (EnemyObject == null)
        {
            EnemyObject = gameObject;
        }
        Renderer r;
        if (GetComponent<Renderer>() != null)
        {
            r = GetComponent<Renderer>();
        }
        else
            r = GetComponentInChildren<Renderer>();

        // The VisibleObject goes on the renderer's object and is added if missing. With no
        // renderer, hasVisibleObject is false, so once init is set the walk branch no longer runs.
        if(r)
        {

	        if (r.GetComponent<VisibleObject>() != null)
	        {
	            vo = r.GetComponent<VisibleObject>();
	        }
	        else
	        {
	            vo = r.gameObject.AddComponent<VisibleObject>();
	        }
        }
        hasVisibleObject = vo != null;
        yield return new WaitForSeconds(2);
        init = true;
    }

    public void OrientTo(Vector3 pos)
    {
	    // The enemy faces -1 when the model is right of the point and 1 otherwise; the model only
	    // rotates when that side changes.
	    int wishFacingSide = model.transform.position.x > pos.x ? -1 : 1;
	    if(wishFacingSide != facing)
	    {
	    	facing = wishFacingSide;

            float rot = 0f;
            if (facing == 1)
            {
                rot = rightAngle;
            }
            else
            {
                rot = leftAngle;
            }
	    	// Killing the running tweens keeps an earlier rotation from fighting this one.
	    	model.transform.DOKill();
	    	model.transform.DOLocalRotate(Vector3.up * rot, 0.5f).SetEase(Ease.OutCubic).SetId("enemyRot");
	    }
    }
    void Update ()
    {
        if(walking)
        {
	        if((hasVisibleObject && vo.isVisible) || !init)
	        {
	        	if(flipTimer > 0)
	        	{
	        		flipTimer -= Time.deltaTime;
	        	}
	            if(testStart != null && testEnd != null && layerList.layers != null)
	            {
	                    // A hit against the ennemyCols mask flips this enemy and, if the hit
	                    // object is also an enemy, flips that one too.
	                    RaycastHit2D castInfo = Physics2D.Linecast(testStart.position, testEnd.position, layerList.layers.ennemyCols);
	                    if(castInfo)
	                    {
	                        againstWall = true;
	                        if(castInfo.collider.gameObject.GetComponent<enemy>() != null)
	                        {
	                            castInfo.collider.gameObject.GetComponent<enemy>().flip();

	                        }
	                        flip();
	                    }
	                    else
	                    {
	                        againstWall = false;
	                    }
						// Horizontal speed is reset every frame while vertical velocity is kept,
						// so facing -1 with speed 2 gives -2 on x.
						body.velocity = new Vector2(facing * speed, body.velocity.y);
	            }
	        }else if(!forceUpdateWhenInvisible && !body.IsSleeping())
	        {
	        	body.Sleep();
	        }
        }

    }

    public void flip(bool forceFlip = false)
    {
        // Reads as (flipTimer <= 0 && autoFlip) || forceFlip, so a forced flip ignores both the
        // 0.5 s cooldown and autoFlip.
        if (flipTimer <= 0 && autoFlip || forceFlip)
        {
            facing = -facing;
            // Facing changes even without a model. The rotation, the cooldown and mirroring
            // dummyContainer, which must then be set, happen only when a model exists.
            if(model != null)
            {
                float rot = facing == 1 ? rightAngle : leftAngle;

	    		model.transform.DORotate(Vector3.up * rot, 0.5f).SetEase(Ease.OutCubic);
				flipTimer = 0.5f;

	            dummyContainer.localScale = new Vector3(-dummyContainer.localScale.x, dummyContainer.localScale.y, dummyContainer.localScale.z);
            }
        }
    }

    public void die()
    {
        if(deathSound != null && SoundManager.instance != null)
        {
            SoundManager.instance.enemySound.Stop();
            SoundManager.instance.enemySound.clip = deathSound;
            SoundManager.instance.enemySound.volume = deathSoundVolume;
            SoundManager.instance.enemySound.Play();
        }
        // The explosion spawns from the pool one unit along negative z from either the enemy or
        // the override transform.
        Vector3 spawnPos = explosionOverrideSpawnPosition == null ? transform.position : explosionOverrideSpawnPosition.position;
        if(explosion != null)
        {
            Ez.Pooly.Pooly.Spawn(explosion.transform, spawnPos - Vector3.forward , Quaternion.identity);
        }

		if (OnDie != null) OnDie();
        // Start defaults EnemyObject to this enemy's own object.
        if (EnemyObject != null)
        	Destroy(EnemyObject);
    }

    IEnumerator invincible(float temps)
    {
        canHurt = false;
        yield return new WaitForSeconds(temps);
        canHurt = true;
    }

    /// <summary>
    /// Hits within 0.2 s of the previous one are ignored. An energy of -1 is never lowered, so such
    /// an enemy never dies from Hurt. With energy 2, the first hit plays the hurt animation and
    /// sound, and the next hit calls die.
    /// </summary>
    public void Hurt(PlayerManager player = null)
    {
        if (canHurt)
        {
            StartCoroutine("invincible", 0.2f);
			if (energy != -1) energy--;

			if (OnHurt != null) OnHurt();
			if (energy == 0)
			{
				die();
			}
			else
			{
				if (anim != null) anim.SetTrigger (state_Hurt);
	            if(hurtSound != null && SoundManager.instance != null)
	            {
	                SoundManager.instance.enemySound.Stop();
	                SoundManager.instance.enemySound.clip = hurtSound;
	                SoundManager.instance.enemySound.volume = hurtSoundVolume;
	                SoundManager.instance.enemySound.Play();
	            }
			}
        }
    }
}
