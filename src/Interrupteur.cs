using UnityEngine;

//Interrupteur pour changer le circuit du cable
public class Interrupteur : MonoBehaviour {
    public delegate void OnTriggerEnterDelegate();
    public OnTriggerEnterDelegate TurnOn;
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    void OnTriggerEnter2D(Collider2D other) {
        // The event only fires when something has subscribed, and any collider entering triggers
        // it.
        if (TurnOn != null) {
            TurnOn();
        }
    }
}
