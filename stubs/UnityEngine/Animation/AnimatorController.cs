// Stand-in for the engine's animator controller asset (RuntimeAnimatorController; built by the host in code, as the editor would):
// one layer of states, states that are sub-state machines, transitions on triggers (optionally exit time or a condition), parameter defaults.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    // A state, or a sub-state machine when it has child states (entering it enters its default state).
    public class AnimatorState
    {
        public string name;
        public AnimatorState parent;
        public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
        public float length = 1f, speed = 1f;
        public List<AnimatorState> states;
        public AnimatorState defaultState;

        public bool isMachine { get { return states != null; } }
        public string fullPath { get { return parent == null ? name : parent.fullPath + "." + name; } }
        public int shortNameHash { get { return Animator.StringToHash(name); } }
        public int fullPathHash { get { return Animator.StringToHash(fullPath); } }

        public AnimatorState AddState(string name, params StateMachineBehaviour[] behaviours)
        {
            var s = new AnimatorState { name = name, parent = this, behaviours = behaviours ?? new StateMachineBehaviour[0] };
            if (states == null) states = new List<AnimatorState>();
            states.Add(s);
            if (defaultState == null) defaultState = s;
            return s;
        }

        public AnimatorState AddStateMachine(string name, params StateMachineBehaviour[] behaviours)
        {
            var m = AddState(name, behaviours);
            m.states = new List<AnimatorState>();
            return m;
        }

        public bool Contains(AnimatorState s)
        {
            for (; s != null; s = s.parent) if (s == this) return true;
            return false;
        }
    }

    // from null = any state; from a machine = any state inside it. Taken when the trigger (if any) is set,
    // normalizedTime reached exitTime (if >= 0) and condition (if any) holds; the trigger is consumed.
    public class AnimatorTransition
    {
        public AnimatorState from, to;
        public string trigger;
        public float exitTime = -1f;
        public System.Func<Animator, bool> condition;
    }

    public class AnimatorController : RuntimeAnimatorController
    {
        public AnimatorState root = new AnimatorState { name = "Base Layer", states = new List<AnimatorState>() };
        public List<AnimatorTransition> transitions = new List<AnimatorTransition>();
        public Dictionary<string, float> parameterDefaults = new Dictionary<string, float>();

        public AnimatorState defaultState { get { return root.defaultState; } set { root.defaultState = value; } }

        public AnimatorState AddState(string name, params StateMachineBehaviour[] behaviours) { return root.AddState(name, behaviours); }
        public AnimatorState AddStateMachine(string name, params StateMachineBehaviour[] behaviours) { return root.AddStateMachine(name, behaviours); }

        // Default value of a float, int (as float) or bool (0/1) parameter.
        public void AddParameter(string name, float value) { parameterDefaults[name] = value; }

        public AnimatorTransition AddTransition(AnimatorState from, AnimatorState to, string trigger, float exitTime = -1f, System.Func<Animator, bool> condition = null)
        {
            var t = new AnimatorTransition { from = from, to = to, trigger = trigger, exitTime = exitTime, condition = condition };
            transitions.Add(t);
            return t;
        }
    }
}
