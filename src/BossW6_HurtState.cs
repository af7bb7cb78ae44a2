/*
 * On entering the state, runs the boss action picked by hurtState: FlyUp, FlyToBackgroundPos, or
 * MissilesRain with missileRainCount. Shoot, TeleportBack and FlyThrough start nothing here.
 */
using UnityEngine;

public class BossW6_HurtState : StateMachineBehaviour
{
	

	public enum HurtState
	{
		FlyUp,
		FlyTobackground,
		Shoot,
		TeleportBack,
		FlyThrough,
		MissilesRain
	}

	/// <summary>
	/// Read only in the MissilesRain case, where it is passed on unchanged.
	/// </summary>
	public int missileRainCount;

	public HurtState hurtState;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        switch (hurtState)
		{
			case HurtState.FlyUp:
				BossW6.instance.FlyUp();
				break;
			case HurtState.FlyTobackground:	
				BossW6.instance.FlyToBackgroundPos();
				break;
			case HurtState.MissilesRain:
				BossW6.instance.MissilesRain(missileRainCount);
				break;
			case HurtState.Shoot:
				break;
			case HurtState.TeleportBack:
				break;
			default:
				break;
		}
    }

}
