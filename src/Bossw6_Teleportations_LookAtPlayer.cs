/*
 * On entry, the state sets whether the boss keeps facing the player, turning it toward the player
 * when flipToPlayer is set. In the IK pass, the head looks toward a point above the player.
 */
using UnityEngine;

public class Bossw6_Teleportations_LookAtPlayer : StateMachineBehaviour
{
    public bool flipToPlayer = false; 
    
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        BossW6.instance.lookAtPlayer = flipToPlayer;
		if(flipToPlayer)BossW6.instance.OrientToPos(Manager.MasterGame.player.transform.position);
	}
	
    
    public override void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Vector3 direction = (Manager.MasterGame.player.transform.position + Vector3.up*1.5f - BossW6.instance.boss.transform.position).normalized;
		// The look direction is the unit vector toward 1.5 units above the player, with x replaced
		// by facing and y capped at ±0.5. For example, (0.6, 0.8, 0) becomes (facing, 0.5, 0).
		direction.x = BossW6.instance.facing;
		if(Mathf.Abs(direction.y) > 0.5f)direction.y = Mathf.Sign(direction.y) * 0.5f;
		animator.SetLookAtPosition(BossW6.instance.boss.head.position + direction);
		animator.SetLookAtWeight(0.8f);
	}
    
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }
}
