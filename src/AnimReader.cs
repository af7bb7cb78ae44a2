using UnityEngine;

/// <summary>
/// The type of PlayerManager._animRead: replays another character. While enabled, each LateUpdate
/// its Animator (on its object or below) takes the source Animator's current state (Play, when it
/// differs), speed and the parameters PlayerManager drives (Speed, VSpeed, Grounded, OnLadder: the
/// animator has no parameter list to copy from), and its object takes sourceTransform's position
/// and rotation.
/// </summary>
public class AnimReader : MonoBehaviour
{
    public Animator source;
    public Transform sourceTransform;
    Animator own;

    void LateUpdate()
    {
        if (!own) own = GetComponentInChildren<Animator>();
        if (source && own)
        {
            own.SetFloat("Speed", source.GetFloat("Speed"));
            own.SetFloat("VSpeed", source.GetFloat("VSpeed"));
            own.SetBool("Grounded", source.GetBool("Grounded"));
            own.SetBool("OnLadder", source.GetBool("OnLadder"));
            own.speed = source.speed;
            AnimatorStateInfo s = source.GetCurrentAnimatorStateInfo(0);
            if (own.GetCurrentAnimatorStateInfo(0).fullPathHash != s.fullPathHash) own.Play(s.fullPathHash, 0, s.normalizedTime);
        }
        if (sourceTransform)
        {
            transform.position = sourceTransform.position;
            transform.rotation = sourceTransform.rotation;
        }
    }
}
