using UnityEngine;

public class bouleState : StateMachineBehaviour {

    private PlayerManager p;
    private float rotationSpeed;
    private bool hasPlayer;

    public bool rotate = true;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Looked up on each entry and cached for update and exit; hasPlayer guards all three
        // callbacks.
        p = animator.GetComponentInParent<PlayerManager>();
        hasPlayer = p != null;
        if (!hasPlayer) return;

        p.DownCollider();
        p._states.timeOnFlat = 0;
        p._states.isRolling = true;
        p._states.grounded = true;
        if (!p._states.inWater)
        {
            // The rolling sound is started only out of water, yet update still sets its mute and
            // volume.
            p.sounds.Play(p.sounds.rolling, true);
        }
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!hasPlayer) return;
        
        if(this.rotate)
        {
            // Speed is recomputed only while grounded or in a tunnel; otherwise the last value is
            // kept, so the model keeps spinning in the air. Example: velocity.x 3.14 at deltaTime
            // 0.02 gives 7.2 degrees this frame.
            if (p._states.grounded || p._states.isInTunnel)
                rotationSpeed = 360f * Time.deltaTime * p._velocity.x / Mathf.PI;

            p.model.transform.RotateAround(p._dummies.RotatePivot.position, -Vector3.forward, rotationSpeed);
            // During a transition the model's offset and x/z tilt are reset so the next state
            // starts from an upright pose.
            if (animator.IsInTransition(0))
            {
                p.model.transform.localPosition = p.originModelPos;
                Vector3 eu = p.model.transform.localEulerAngles;
                eu.x = 0;
                eu.z = 0;
                p.model.transform.localEulerAngles = eu;
            }
        }

        p.sounds.rolling.mute = !p._states.grounded;
        // Volume scales linearly up to 0.5 at speed 10; speed 5 gives 0.25.
        p.sounds.rolling.volume = Mathf.Lerp(0, 0.5f, Mathf.Clamp01(Mathf.Abs(p._velocity.x / 10)));
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!hasPlayer) return;
        p.ResetOrientation();
        p._states.isRolling = false;    
        p.sounds.rolling.Stop();
    }

   
}
