using UnityEngine;

public class OptionsData : MonoBehaviour {
	/// <summary>
	/// An explicit constructor on a MonoBehaviour; Unity creates components itself, so nothing goes
	/// here.
	/// </summary>
	public OptionsData() {
	}

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
