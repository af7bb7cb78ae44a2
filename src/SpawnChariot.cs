using System.Collections;
using UnityEngine;

/// <summary>
/// Brings wrecked carts back: RespawnChariot reactivates the object after the delay. It lives on an
/// object that stays active, since the carts themselves are switched off.
/// </summary>
public class SpawnChariot : MonoBehaviour
{
    public static SpawnChariot instance;

    void Awake()
    {
        instance = this;
    }

    public void RespawnChariot(GameObject chariot, float delay)
    {
        StartCoroutine(Respawn(chariot, delay));
    }

    IEnumerator Respawn(GameObject chariot, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (chariot != null)
        {
            chariot.SetActive(true);
        }
    }
}
