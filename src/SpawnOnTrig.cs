/*
 * When a layer-8 collider enters the trigger, SpawnObject is spawned from the pool here, with the
 * prefab's rotation.
 */
using UnityEngine;

public class SpawnOnTrig : MonoBehaviour
{
    public Transform SpawnObject;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == 8)
        {
            Ez.Pooly.Pooly.Spawn(SpawnObject, transform.position, SpawnObject.rotation);
        }
    }
}
