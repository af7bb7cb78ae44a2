/*
 * Removes a projectile shortly after it touches the player, a death zone, layer 13 or any ground
 * layer, leaving a particle burst behind.
 */
using UnityEngine;

public class BouleDeNeige : MonoBehaviour
{
    public ParticleSystem bouleParticule;

    void OnTriggerEnter2D(Collider2D other)
    {
        // The ground test holds only when the layer's bit is already in the mask: with ground
        // 0b0100, layer 2 adds nothing and passes, while layer 3 gives 0b1100 and fails.
        if(other.CompareTag("Player") || other.gameObject.layer == 13 || other.CompareTag("DeathZone") || (layerList.layers.ground == (layerList.layers.ground | 1<<other.gameObject.layer)))
        {
            Invoke("DestroyBoule",0.05f);
        }
    }
    void DestroyBoule()
    {
        if(bouleParticule != null)
        {
            bouleParticule.Emit(50);
            // The particles are detached first so the burst outlives the projectile, and their own
            // object is destroyed 3 s later.
            bouleParticule.transform.SetParent(null);
            Destroy(bouleParticule.gameObject,3);
        }
        Destroy(gameObject);
    }
}
