/*
 * Fires pooled projectiles from origin along its forward axis at fixed intervals. Start runs the
 * Shoot coroutine, which, while isActive, spawns through Pooly and plays the optional sound,
 * animation trigger and particles. It then sets the Rigidbody2D velocity to origin.forward ×
 * startSpeed and waits timeBetweenShoot seconds. A spawned object without a Rigidbody2D switches
 * the cannon off. Die clears isActive, so the loop ends after its current wait.
 */
using System.Collections;
using UnityEngine;
using Ez.Pooly;

public class Canon : MonoBehaviour
{
    public GameObject projectile;
    public Transform origin;

    public float startSpeed = 15f;
    public float timeBetweenShoot = 3;
    public bool isActive = true;
    public Animator anim;
    private AudioSource sound;
    public ParticleSystem particles;

    void Start()
    {
        sound = GetComponent<AudioSource>();
        StartCoroutine("Shoot");
    }

    IEnumerator Shoot()
    {
        // Without an origin or projectile, no shot is ever fired.
        if (origin != null && projectile != null)
        {
            while (isActive)
            {
                var proj = Pooly.Spawn(projectile.transform, origin.position, origin.rotation);
                if (sound)
                {
                    sound.Play();
                }

                if (proj.GetComponent<Rigidbody2D>() != null)
                {
                    if (anim != null)
                    {
                        anim.SetTrigger("Shoot");
                    }
                    if (particles != null)
                    {
                        particles.Play();
                    }
                    proj.GetComponent<Rigidbody2D>().velocity = origin.forward * startSpeed;
                    yield return new WaitForSeconds(timeBetweenShoot);
                }
                else
                {
                    isActive = false;
                    StopCoroutine("Shoot");
                }
            }
        }
        yield return null;
    }

    public void Die()
    {
        isActive = false;
        anim.SetTrigger("Die");

    }
}
