using UnityEngine;

/// <summary>
/// Sits beside a renderer and keeps whether the camera sees it.
/// </summary>
public class VisibleObject : MonoBehaviour
{
    public bool isVisible;

    void OnBecameVisible()
    {
        isVisible = true;
    }

    void OnBecameInvisible()
    {
        isVisible = false;
    }
}
