using UnityEngine;

/// <summary>
/// A world's boss; the one in the scene is Boss.instance.
/// </summary>
public class Boss : MonoBehaviour
{
    public static Boss instance;

    protected virtual void Awake()
    {
        instance = this;
    }
}
