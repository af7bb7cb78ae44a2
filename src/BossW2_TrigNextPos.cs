using UnityEngine;

/// <summary>
/// A trigger in the boss arena: the first time the player enters it, it becomes active and tells
/// the boss to move on. BossW6 clears isActive on respawn.
/// </summary>
public class BossW2_TrigNextPos : MonoBehaviour
{
    public bool isActive;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") && !isActive)
        {
            isActive = true;
            BossW6.instance.TrigNextPosition();
        }
    }
}
