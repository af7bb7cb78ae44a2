using System;
using UnityEngine;

/// <summary>
/// A hurt zone: raises OnPlayerEnter with the player when one of the player's colliders enters its
/// trigger (the PlayerManager is looked up from that collider's parents). Hurt raises it with no
/// player, for a projectile's hit.
/// </summary>
public class HurtEnnemy : MonoBehaviour
{
    public Action<PlayerManager> OnPlayerEnter;

    void OnTriggerEnter2D(Collider2D other)
    {
        PlayerManager player = other.GetComponentInParent<PlayerManager>();
        if (player != null && OnPlayerEnter != null)
        {
            OnPlayerEnter(player);
        }
    }

    public void Hurt()
    {
        if (OnPlayerEnter != null)
        {
            OnPlayerEnter(null);
        }
    }
}
