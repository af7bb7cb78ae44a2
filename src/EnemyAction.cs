/*
 * Relays Shoot to the handler in OnShoot and does nothing when none is assigned.
 */
using System;
using UnityEngine;

public class EnemyAction : MonoBehaviour {
    public Action OnShoot;

    public void Shoot()
    {
        if(OnShoot != null)
            OnShoot();
    }
}
