/*
 * Sets the body type of the nearest Rigidbody2D on the animator's object or its parents to
 * kinematic or dynamic. It does so on entering the state when isOnEnter is set, and on exit
 * otherwise.
 */
using UnityEngine;

public class KinematicToggle : StateMachineBehaviour
{
	public bool isOnEnter;
	public bool isKinematic;
	
	 public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	 {
		 if (isOnEnter)
		 {
			 if (isKinematic)
				 animator.GetComponentInParent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
			 else animator.GetComponentInParent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
			 
			 // The velocity is zeroed so the body does not keep its previous motion after the
			 // switch.
			 animator.GetComponentInParent<Rigidbody2D>().velocity = Vector2.zero;
		 }
	 }

	 public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	 {
		 if (!isOnEnter)
		 {
			 if (isKinematic)
				 animator.GetComponentInParent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
			 else animator.GetComponentInParent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
			 animator.GetComponentInParent<Rigidbody2D>().velocity = Vector2.zero;

		 }
	 }
}
