/*
 * Each LateUpdate moves this object onto the world point that the main camera sees under the GUI
 * coin icon, but only while GuiManager.instance exists.
 */
using UnityEngine;
using UnityEngine.Events;

public class CoinDummy : MonoBehaviour {
  
  
	void Start () {
        
	}

    void LateUpdate()
    {
       
            if (GuiManager.instance != null)
                transform.position = Camera.main.ScreenToWorldPoint(RectTransformUtility.WorldToScreenPoint(null, GuiManager.instance.iconCoins.rectTransform.position));
    }
}
