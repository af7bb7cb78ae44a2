/*
 * On Start, launches the object once with a random velocity of up to 15 units per second on each
 * axis.
 */
using UnityEngine;

public class CoinParticles : MonoBehaviour {
    Rigidbody2D body;
    Vector3 pos;
    void Start()
    {
        body = GetComponent<Rigidbody2D>();
        body.velocity = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * 15f;
    }
    void Update()
    {
    }
}
