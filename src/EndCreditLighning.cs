/*
 * Kills enemies that enter this trigger after a random delay and draws a pooled lightning bolt
 * from above the camera view down to each one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ez.Pooly;

public class EndCreditLighning : MonoBehaviour {
    public Transform lightningPrefab;

    public Vector2 delay;
    Camera cam;
    void Start () {
        cam = Camera.main;

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only colliders on layer 11 are considered, and the enemy component may sit on the
        // collider itself or on a parent.
        if (other.gameObject.layer == 11)
        {
            if (other.GetComponent<enemy>() || other.GetComponentInParent<enemy>()) {
                enemy e = other.GetComponent<enemy>();
                if (e == null) e = other.GetComponentInParent<enemy>();

               StartCoroutine(LightBolt(e));
            }
        }
    }

    IEnumerator LightBolt(enemy e)
    {
        // The delay is drawn between delay.x and delay.y; the enemy may have been destroyed
        // meanwhile, hence the null check.
        yield return new WaitForSeconds(Random.Range(delay.x, delay.y));
        if (e != null) {

            e.die();
            var l = Pooly.Spawn(lightningPrefab,e.transform.position,Quaternion.identity).GetComponent<DigitalRuby.ThunderAndLightning.LightningBoltPrefabScript>();
            l.Destination.transform.position = !e.explosionOverrideSpawnPosition ? e.transform.position : e.explosionOverrideSpawnPosition.position;
            // The bolt starts straight above the enemy, 15 units over the camera's top edge:
            // camera y 0 and orthographic size 5 give y 20.
            l.Source.transform.position = Vector3.right * e.transform.position.x + Vector3.up * (cam.transform.position.y + cam.orthographicSize + 15);
        }
    }
}
