using UnityEngine;

/// <summary>
/// On the boss model: applies currentWeight each frame to layer 1 of its Animator (the layer the
/// shooting and cage states run on, which they ease to zero on exit; the base layer 0 stays at 1).
/// </summary>
public class ArthixBoss : MonoBehaviour
{
    public float currentWeight = 1;
    Animator anim;

    void Awake()
    {
        anim = GetComponentInChildren<Animator>();
    }

    void Update()
    {
        if (anim != null)
        {
            anim.SetLayerWeight(1, currentWeight);
        }
    }
}
