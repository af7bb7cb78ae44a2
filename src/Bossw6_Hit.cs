/*
 * When activateHitPhase is set, entering the state clears the boss's isHit flag and marks it as in
 * its hit phase.
 */
using UnityEngine;

public class Bossw6_Hit : StateMachineBehaviour
{
	public bool activateHitPhase;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (activateHitPhase) BossW6.instance.isHit = false;
        if (activateHitPhase) BossW6.instance.inHitPhase = true;
    }

}
