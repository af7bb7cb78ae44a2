/*
 * Entering the teleport sub-state machine resets the animator's NumberOfTeleportations counter to
 * zero.
 */
using DG.Tweening;
using UnityEngine;

public class Bossw6_Teleportations : StateMachineBehaviour
{
    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        animator.SetInteger("NumberOfTeleportations", 0);
    }
}
