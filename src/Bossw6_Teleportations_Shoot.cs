/*
 * Runs one attack phase chosen by shootType. smallMissile fires one auto-aimed rocket at entry and
 * keeps the aim dummy one unit above the player. LaserCharge shows the laser start and scales it
 * each frame with the animator's LaserScale float. Lazer shows the start and the beam, and each
 * frame casts a ray from the left hand to draw the beam to the hit point or 100 units out. On
 * exit, ArthixBoss.currentWeight eases to zero and the laser parts are hidden. With resetTeleport
 * set, entry also zeroes the teleport counter.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Diagnostics;
using Ez.Pooly;

public class Bossw6_Teleportations_Shoot : StateMachineBehaviour
{
	
	private float startWeight;

	public enum ShootType
	{
		smallMissile,
		LaserCharge,
		Lazer
	}

	public ShootType shootType;
	public bool resetTeleport;
	public LayerMask laserHitMask;
	private ArthixBoss arthix;
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		// Found on entry and kept for the weight tween in OnStateExit.
		arthix = animator.GetComponentInParent<ArthixBoss>();
		if(resetTeleport)animator.SetInteger("NumberOfTeleportations", 0);
		if (shootType == ShootType.smallMissile)
		{
			// One auto-aimed rocket from the left hand, pointed at the aim dummy (put on the body
			// as OnStateUpdate does), with the rocket prefab's own lifetime and speeds.
			BossW6 boss = BossW6.instance;
			boss.aimDummy.position = Manager.MasterGame.player.transform.position + Vector3.up;
			Vector3 hand = boss.boss.leftHand.position;
			// The rocket flies along its local up, so the spawn rotation is a z-axis turn by the
			// angle Helpers.GetAngle gives between up and the hand-to-dummy vector.
			Quaternion aim = Quaternion.Euler(Vector3.forward * Helpers.GetAngle(Vector2.up, boss.aimDummy.position - hand));
			// The prefab's own values are read so that each pooled instance is reset to them by
			// Init, whatever it carried before.
			BossW6_Rocket prefab = boss.rocketPrefab.GetComponent<BossW6_Rocket>();
			Pooly.Spawn(boss.rocketMuzzlePrefab, hand, aim);
			Pooly.Spawn(boss.rocketPrefab, hand, aim).GetComponent<BossW6_Rocket>()
				.Init(prefab.lifeTime, prefab.moveSpeed, prefab.rotateSpeed, true, true, true);
		}
		if(shootType == ShootType.LaserCharge)BossW6.instance.laserStart.gameObject.SetActive(true);
		if (shootType == ShootType.Lazer)
		{
			BossW6.instance.laserStart.gameObject.SetActive(true);
			BossW6.instance.laserLine.gameObject.SetActive(true);
			BossW6.instance.laserShootSound.Play();
		}
	}

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
	{
		if(shootType == ShootType.smallMissile)
		{
			BossW6.instance.aimDummy.position = Manager.MasterGame.player.transform.position + Vector3.up;
		}

		if (shootType == ShootType.LaserCharge)
		{
			// The charge's size follows the LaserScale float each frame and stays one unit back on
			// z from the left hand.
			BossW6.instance.laserStart.transform.localScale =
				Vector3.one * animator.GetFloat("LaserScale");
			BossW6.instance.laserStart.transform.position =
				BossW6.instance.boss.leftHand.position - Vector3.forward;
		}

		if (shootType == ShootType.Lazer)
		{
			// Both beam ends are zeroed before they are worked out again this frame.
			BossW6.instance.laserLine.SetPosition(0, Vector3.zero);
			BossW6.instance.laserLine.SetPosition(1, Vector3.zero);
			BossW6.instance.laserStart.transform.position = BossW6.instance.boss.leftHand.position - Vector3.forward;
			
			Vector3 laserPoint;
			// A 2D ray of at most 100 units, along the hand's forward and limited to laserHitMask;
			// laserEnd shows only when it hits.
			RaycastHit2D laserHit = Physics2D.Raycast(BossW6.instance.boss.leftHand.position, BossW6.instance.boss.leftHand.forward, 100, laserHitMask);
			if (laserHit)
			{
				BossW6.instance.laserEnd.gameObject.SetActive(true);
				laserPoint = (Vector3)laserHit.point - Vector3.forward;
				BossW6.instance.laserEnd.transform.position = laserPoint;
			}
			else
			{
				BossW6.instance.laserEnd.gameObject.SetActive(false);
				laserPoint = BossW6.instance.boss.leftHand.position + BossW6.instance.boss.leftHand.forward * 100;
			}

			// Both beam points share laserStart's z, so the line lies in one z plane.
			laserPoint.z = BossW6.instance.laserStart.transform.position.z;
			BossW6.instance.laserLine.positionCount = 2;
			BossW6.instance.laserLine.SetPosition(0,  BossW6.instance.laserStart.transform.position);
			BossW6.instance.laserLine.SetPosition(1, laserPoint);
		}
	}


	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// The start value is this layer's weight, read once when the tween begins; over 0.5 s the
		// value eases to 0.
		DOTween.To(()=> animator.GetLayerWeight(layerIndex),  x=> {arthix.currentWeight = x;}, 0.0f, 0.5f).SetEase(Ease.InOutSine);
		if (shootType == ShootType.LaserCharge)
		{
			BossW6.instance.laserStart.transform.localScale =
				Vector3.one;
			// After a charge, the laser parts are hidden only if the boss was hit; otherwise they
			// stay as they are.
			if (BossW6.instance.isHit)
			{
				BossW6.instance.laserLine.gameObject.SetActive(false);
				BossW6.instance.laserEnd.gameObject.SetActive(false);
				BossW6.instance.laserStart.gameObject.SetActive(false);
			}
		}

		if (shootType == ShootType.Lazer)
		{
			BossW6.instance.laserLine.gameObject.SetActive(false);
			BossW6.instance.laserEnd.gameObject.SetActive(false);
			BossW6.instance.laserStart.gameObject.SetActive(false);
		}
	}
}
