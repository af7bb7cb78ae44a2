using UnityEngine;

/// <summary>
/// Holds whether the attack's weapon is active; the attack states switch it.
/// </summary>
public class AttackEvents : MonoBehaviour
{
    public bool weaponActive;
}
