/*
 * While the boss is in this state, its left hand is held to the cage. On entry the IK weights go
 * to full, and the aim dummy is parented to the cage and snapped to the hand's cage pose. The IK
 * pass then pins the hand to that pose each frame. Exit eases the boss's weight back to zero.
 */
using DG.Tweening;
using UnityEngine;

public class Bossw6_OnCage : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1);
        animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1);
        BossW6.instance.aimDummy.SetParent(BossW6.instance.cage);
        BossW6.instance.aimDummy.position = BossW6.instance.leftHandDummyCage.position;
        BossW6.instance.aimDummy.rotation = BossW6.instance.leftHandDummyCage.rotation;
    }

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// DOTween reads layer 0's weight once as the start value. It then writes the eased value
		// into ArthixBoss.currentWeight, not into the animator, going to 0 over 0.5 s.
		DOTween.To(()=>animator.GetLayerWeight(0), x=> {BossW6.instance.boss.GetComponentInChildren<ArthixBoss>().currentWeight = x;}, 0.0f, 0.5f).SetEase(Ease.InOutSine);
	}
    public override void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetIKPosition(AvatarIKGoal.LeftHand, BossW6.instance.leftHandDummyCage.position);
		animator.SetIKRotation(AvatarIKGoal.LeftHand, BossW6.instance.leftHandDummyCage.rotation);
    }

}
