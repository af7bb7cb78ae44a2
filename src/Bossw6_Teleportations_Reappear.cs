using UnityEngine;
using DG.Tweening;

public class Bossw6_Teleportations_Reappear : StateMachineBehaviour
{
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		// A 0.3 unit relative yoyo that loops forever; it only stops when the transform's tweens
		// are killed.
		BossW6.instance.boss.transform.DOMoveY(0.3f, 0.5f).SetRelative(true).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }
}
