/*
 * Kills or removes whatever enters the trigger on an enemy layer.
 */
using UnityEngine;

//interaction avec la mort
public class deathZone : MonoBehaviour {
    public GameObject deathParticles;
  
    public deathZoneType  type;
	void OnTriggerEnter2D (Collider2D col)
    {
        // The test holds exactly when the collider's layer bit is already set in
        // layerList.layers.ennemys; enemies die through die, and anything else is destroyed.
        if (layerList.layers.ennemys == (layerList.layers.ennemys | (1 << col.gameObject.layer)))

        {
            if (col.GetComponent<enemy>() != null) {
                col.GetComponent<enemy>().die();
            }
            else
                Destroy(col.gameObject);

        }
    }
}
