/*
 * Each time this state is entered, the teleport count goes up by one. The boss is told whether the
 * count has reached MaxTeleport; with MaxTeleport 3, the third entry passes true.
 */
using UnityEngine;

public class Bossw6_Teleportations_Disappear : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		int NumberOfTeleport = animator.GetInteger("NumberOfTeleportations") + 1;
		animator.SetInteger("NumberOfTeleportations", NumberOfTeleport);
		BossW6.instance.StartTeleport(NumberOfTeleport >= animator.GetInteger("MaxTeleport"));
	}
}
