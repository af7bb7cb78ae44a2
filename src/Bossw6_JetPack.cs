/*
 * Lets each animator state switch the boss jetpack on or off, either as the state is entered or as
 * it is left, through BossW6.ActivateJetPack. leaveAsIs makes no call.
 */
using UnityEngine;

public class Bossw6_JetPack : StateMachineBehaviour
{
    public enum JetPackAction
    {
        enable,
        disable,
        leaveAsIs
    }

    public JetPackAction onEnter = JetPackAction.leaveAsIs;

    public JetPackAction onExit = JetPackAction.leaveAsIs;


    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (onEnter == JetPackAction.enable)
		{
			BossW6.instance.ActivateJetPack(true);
		}

		if (onEnter == JetPackAction.disable)
		{
			BossW6.instance.ActivateJetPack(false);
		}
	}

    /// <summary>
    /// Runs on leaving the state, so one state can switch the jetpack on at entry and off at exit.
    /// </summary>
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (onExit == JetPackAction.enable)
        {
            BossW6.instance.ActivateJetPack(true);
        }
        if (onExit == JetPackAction.disable)
        {
            BossW6.instance.ActivateJetPack(false);
        }
    }

}
