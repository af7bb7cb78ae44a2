/*
 * Turns AttackEvents.weaponActive on the animator's own GameObject on when an attack begins and
 * off when it ends. isStateMachine chooses which pair of callbacks does this: entering and leaving
 * a whole sub-state machine, or entering and leaving a single state. The other pair does nothing.
 * If no AttackEvents is found, nothing changes.
 */
using UnityEngine;

public class AttackState : StateMachineBehaviour
{
    /// <summary>
    /// Set per behaviour in the Animator; true means weaponActive follows the sub-state machine.
    /// </summary>
    public bool isStateMachine = true;

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        if (isStateMachine)
        {
            if (animator.GetComponent<AttackEvents>() != null)
                animator.GetComponent<AttackEvents>().weaponActive = true;
        }
    }
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!isStateMachine)
        {
            if (animator.GetComponent<AttackEvents>() != null)
                animator.GetComponent<AttackEvents>().weaponActive = true;

        }
    }
    public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        if (isStateMachine)
        {
            if (animator.GetComponent<AttackEvents>() != null)
                animator.GetComponent<AttackEvents>().weaponActive = false;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!isStateMachine)
        {
            if (animator.GetComponent<AttackEvents>() != null)
                animator.GetComponent<AttackEvents>().weaponActive = false;
        }
    }
}
