/*
 * Counts each coin into Manager.MasterGame.coinTotal on Start. When a Player-tagged collider
 * enters its trigger, it hands itself to Manager.MasterGame.ajoutPiece. StartAttraction gives it a
 * gravity-free Rigidbody2D and a target, and from then on Update steers it toward that target
 * every frame.
 */
using UnityEngine;

public class Coin : MonoBehaviour {
    private Transform _target;
    [HideInInspector]
    public Transform target
    {
        get
        {
            return _target;
        }
        set
        {
            _target = value;
            // Setting target also switches attraction on or off, so assigning null stops the
            // steering in Update.
            isAttracted = _target != null;
        }
    }
    Rigidbody2D body;
    bool isAttracted;
    float currentSpeed;
    float attractionForce = 20;
    float maxSpeed = 50;
    float acceleration = 10;

    void Start()
    {
        transform.rotation = Quaternion.identity;
        if (Manager.MasterGame != null)
        {

           Manager.MasterGame.coinTotal++;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!isAttracted) return;

        if (target != null)
        {
            // Speed rises by acceleration per second up to the cap: at 10 per second it reaches 50
            // after five seconds. It is never reset afterwards.
            currentSpeed = Mathf.Clamp(currentSpeed + Time.deltaTime * acceleration, 0, maxSpeed);
            body.velocity = (target.position - transform.position).normalized * currentSpeed;
        }
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player") && Manager.MasterGame != null)
        {

            Manager.MasterGame.ajoutPiece(this);
        }
    }
    public void UpdateCoinCount()
    {
        Debug.Log(FindObjectsOfType<Coin>().Length + " Cogs in scene");
    }
    public void StartAttraction(Transform t)
    {
        if (body == null)
        {
            body = gameObject.AddComponent<Rigidbody2D>();
            body.gravityScale = 0;
        }
        target = t;
        body.isKinematic = false;
    }
}
