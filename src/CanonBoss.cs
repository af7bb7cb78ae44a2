/*
 * Fires cannonballs from the Pooly pool at the spawn point's forward times velocity. StartShooting
 * fires at once and then every shotInterval seconds, until StopShooting. Enabling the cannon plays
 * its "first" tween, and disabling it rewinds that tween and clears isShooting.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CanonBoss : MonoBehaviour
{
    private GameObject target;
    private Vector3 vectorToTarget;
    private float angle;
    private Quaternion q;
    public GameObject spawnBoulet;
    public GameObject boulet;
    public float velocity = 1f;
    private Coroutine shoot;
    public bool isShooting;
    public float shotInterval = 4f;

    private void OnEnable()
    {
        GetComponent<DOTweenAnimation>().DOPlayById("first");
    }

    void OnDisable()
    {
        isShooting = false;
        GetComponent<DOTweenAnimation>().DORewind();
    }

    /// <summary>
    /// Coroutine form of the same volley: while isShooting holds, it shoots and then waits
    /// shotInterval, so clearing the flag stops it after its current wait.
    /// </summary>
    IEnumerator Canons()
    {
        isShooting = true;
        while (isShooting) 
        {
            Debug.Log("Shooting !");
            var leBoulet = Ez.Pooly.Pooly.Spawn(boulet.transform, spawnBoulet.transform.position, Quaternion.identity);
            leBoulet.GetComponent<Rigidbody2D>().velocity = spawnBoulet.transform.forward * velocity;

            yield return new WaitForSeconds(shotInterval);
        }
    }
    private void Shoot()
    {
            // A disabled cannon holds its fire; the repeating shot goes on once it is enabled again.
            if (!enabled) return;
            Debug.Log("Shooting !");
            var leBoulet = Ez.Pooly.Pooly.Spawn(boulet.transform, spawnBoulet.transform.position, Quaternion.identity);
            // Only the x and y of the spawn point's forward count, as the velocity is 2D.
            leBoulet.GetComponent<Rigidbody2D>().velocity = spawnBoulet.transform.forward * velocity;
    }
    public void StartShooting()
    {
        // shotInterval is read once here. Each call adds another repeat, and StopShooting cancels
        // all of them.
        InvokeRepeating("Shoot", 0f, shotInterval);
        Debug.Log("Start Shooting !");
    }

    public void StopShooting()
    {
      CancelInvoke("Shoot");
    }
}
