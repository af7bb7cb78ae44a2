// Stand-in for the engine's StateMachineBehaviour (UnityEngine): callbacks an Animator sends to the behaviours of its states.
namespace UnityEngine
{
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    /// <summary>
    /// Unlike Unity's read-only properties, these are writable fields, and tagHash, loop and IsTag
    /// are absent here.
    /// </summary>
    public struct AnimatorStateInfo
    {
        public int shortNameHash, fullPathHash;
        public float normalizedTime, length, speed;

        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == shortNameHash || h == fullPathHash; }
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
}
