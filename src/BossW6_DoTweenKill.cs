/*
 * Entering this state stops every tween on the boss transform without finishing them, such as
 * Reappear's endless bob.
 */
using DG.Tweening;
using UnityEngine;

public class BossW6_DoTweenKill : StateMachineBehaviour
{
	
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        BossW6.instance.boss.transform.DOKill(false);
    }


}
