// Stand-in for the engine's Animator (UnityEngine): parameters, layer weights, IK values, and a state machine run
// from the host-built AnimatorController once per frame after Update (transitions, then StateMachineBehaviour callbacks).
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        // Per-animator play state, kept outside the instance so Instantiate never shares or copies it (a copy starts afresh,
        // as in the engine). An animator skipped for a frame (object inactive or animator disabled) starts afresh too.
        class Rt
        {
            public Dictionary<int, float> values = new Dictionary<int, float>(), weights = new Dictionary<int, float>();
            public HashSet<int> triggers = new HashSet<int>();
            public Dictionary<AvatarIKGoal, Vector3> ikPos = new Dictionary<AvatarIKGoal, Vector3>();
            public Dictionary<AvatarIKGoal, Quaternion> ikRot = new Dictionary<AvatarIKGoal, Quaternion>();
            public Dictionary<AvatarIKGoal, float> ikPosW = new Dictionary<AvatarIKGoal, float>(), ikRotW = new Dictionary<AvatarIKGoal, float>();
            public Vector3 lookAt;
            public float lookAtW, time;
            public AnimatorController ctrl;
            public AnimatorState current, pending;
            public Dictionary<AnimatorState, StateMachineBehaviour[]> copies = new Dictionary<AnimatorState, StateMachineBehaviour[]>();
            public int seen;
        }

        static ConditionalWeakTable<Animator, Rt> rts = new ConditionalWeakTable<Animator, Rt>();
        static int tick;

        [ModuleInitializer]
        internal static void Hook()
        {
            Host.AfterUpdate += () =>
            {
                foreach (var a in FindObjectsOfType<Animator>())
                    if (a.enabled) a.Update(Time.deltaTime);
                tick++;
            };
            Host.OnReset += () => { rts.Clear(); tick = 0; };
        }

        Rt rt
        {
            get
            {
                if (rts.TryGetValue(this, out Rt r) && r.seen >= tick - 1) return r;
                r = new Rt { seen = tick - 1 };
                rts.AddOrUpdate(this, r);
                var c = runtimeAnimatorController as AnimatorController;
                if (c != null) foreach (var p in c.parameterDefaults) r.values[StringToHash(p.Key)] = p.Value;
                return r;
            }
        }

        // Stable FNV-1a hash of the name.
        public static int StringToHash(string name)
        {
            // Its numbers differ from Unity's Animator.StringToHash, so hash constants taken from
            // Unity would not match the ones made here.
            uint h = 2166136261;
            foreach (char ch in name) h = (h ^ ch) * 16777619;
            return (int)h;
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { rt.triggers.Add(id); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { rt.triggers.Remove(id); }
        public void SetFloat(string name, float v) { SetFloat(StringToHash(name), v); }
        /// <summary>
        /// Any hash is stored, even one the controller does not define, whereas Unity warns about
        /// an unknown parameter and stores nothing.
        /// </summary>
        public void SetFloat(int id, float v) { rt.values[id] = v; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return rt.values.TryGetValue(id, out float v) ? v : 0f; }
        public void SetInteger(string name, int v) { SetFloat(StringToHash(name), v); }
        public void SetInteger(int id, int v) { SetFloat(id, v); }
        public int GetInteger(string name) { return (int)GetFloat(StringToHash(name)); }
        public int GetInteger(int id) { return (int)GetFloat(id); }
        public void SetBool(string name, bool v) { SetFloat(StringToHash(name), v ? 1f : 0f); }
        public void SetBool(int id, bool v) { SetFloat(id, v ? 1f : 0f); }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return GetFloat(id) != 0f || rt.triggers.Contains(id); }

        // The base layer weighs 1, other layers 0 until set.
        public void SetLayerWeight(int layer, float w) { rt.weights[layer] = w; }
        public float GetLayerWeight(int layer) { return rt.weights.TryGetValue(layer, out float w) ? w : layer == 0 ? 1f : 0f; }

        public void SetIKPosition(AvatarIKGoal g, Vector3 p) { rt.ikPos[g] = p; }
        public Vector3 GetIKPosition(AvatarIKGoal g) { return rt.ikPos.TryGetValue(g, out Vector3 v) ? v : Vector3.zero; }
        public void SetIKRotation(AvatarIKGoal g, Quaternion q) { rt.ikRot[g] = q; }
        public void SetIKPositionWeight(AvatarIKGoal g, float w) { rt.ikPosW[g] = w; }
        public void SetIKRotationWeight(AvatarIKGoal g, float w) { rt.ikRotW[g] = w; }
        public void SetLookAtPosition(Vector3 p) { rt.lookAt = p; }
        public void SetLookAtWeight(float w) { rt.lookAtW = w; }

        // Transitions are instant.
        public bool IsInTransition(int layer) { return false; }

        /// <summary>
        /// The layer is ignored, so every index gives the state of the one machine.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return Info(rt.current, rt.time); }

        static AnimatorStateInfo Info(AnimatorState s, float time)
        {
            if (s == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo { shortNameHash = s.shortNameHash, fullPathHash = s.fullPathHash, normalizedTime = time, length = s.length, speed = s.speed };
        }

        // Switches to the state (by short name or full path) at the next animator update.
        public void Play(string stateName) { Play(StringToHash(stateName)); }
        /// <summary>
        /// The layer and normalizedTime are ignored, so the state always starts at time 0, whereas
        /// Unity starts it at the given normalizedTime.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            var c = runtimeAnimatorController as AnimatorController;
            if (c != null) rt.pending = Find(c.root, stateNameHash);
        }

        static AnimatorState Find(AnimatorState m, int h)
        {
            foreach (var s in m.states)
            {
                if (s.shortNameHash == h || s.fullPathHash == h) return s;
                var f = s.isMachine ? Find(s, h) : null;
                if (f != null) return f;
            }
            return null;
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour { var b = GetBehaviours<T>(); return b.Length > 0 ? b[0] : null; }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            var r = rt;
            var list = new List<T>();
            var c = runtimeAnimatorController as AnimatorController;
            if (c != null) Collect(r, c.root, list);
            return list.ToArray();
        }

        void Collect<T>(Rt r, AnimatorState m, List<T> list) where T : StateMachineBehaviour
        {
            foreach (var s in m.states)
            {
                foreach (var b in Copies(r, s)) if (b is T t) list.Add(t);
                if (s.isMachine) Collect(r, s, list);
            }
        }

        // This animator's own copies of a state's behaviours (behaviours are per animator in the engine).
        static StateMachineBehaviour[] Copies(Rt r, AnimatorState s)
        {
            if (r.copies.TryGetValue(s, out var cs)) return cs;
            cs = new StateMachineBehaviour[s.behaviours.Length];
            for (int i = 0; i < cs.Length; i++)
            {
                var src = s.behaviours[i];
                var copy = (StateMachineBehaviour)System.Activator.CreateInstance(src.GetType(), true);
                for (var t = src.GetType(); t != typeof(StateMachineBehaviour); t = t.BaseType)
                    foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                        | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                        f.SetValue(copy, f.GetValue(src));
                cs[i] = copy;
            }
            return r.copies[s] = cs;
        }

        // The behaviours that get a state's callbacks: those of its enclosing sub-state machines, then its own.
        List<StateMachineBehaviour> Behs(Rt r, AnimatorState s)
        {
            var list = new List<StateMachineBehaviour>();
            for (; s != null; s = s.parent) list.InsertRange(0, Copies(r, s));
            return list;
        }

        // Steps the state machine by deltaTime (the frame loop calls it with Time.deltaTime).
        public void Update(float deltaTime)
        {
            var r = rt;
            r.seen = tick;
            var c = runtimeAnimatorController as AnimatorController;
            if (c != r.ctrl)
            {
                r.ctrl = c;
                r.current = null;
                r.copies.Clear();
            }
            if (c == null || c.root.defaultState == null) return;
            if (r.current == null || r.pending != null) Switch(r, Enter(r.pending ?? c.root.defaultState));
            else
            {
                AnimatorTransition take = null;
                for (int pass = 0; pass < 2 && take == null; pass++)
                    foreach (var t in c.transitions)
                        if ((pass == 0 ? t.from == null : t.from != null && t.from.Contains(r.current))
                            && (t.trigger != null || t.exitTime >= 0f || t.condition != null)
                            && (t.trigger == null || r.triggers.Contains(StringToHash(t.trigger)))
                            && (t.exitTime < 0f || r.time >= t.exitTime)
                            && (t.condition == null || t.condition(this)))
                        {
                            take = t;
                            break;
                        }
                if (take != null)
                {
                    if (take.trigger != null) r.triggers.Remove(StringToHash(take.trigger));
                    Switch(r, Enter(take.to));
                }
            }
            var s = r.current;
            r.time += deltaTime * speed * s.speed / Mathf.Max(s.length, 1e-5f);
            // Every callback gets layer 0, and OnStateMove is never called, whereas Unity runs a
            // machine per layer and calls OnStateMove too.
            foreach (var b in Behs(r, s)) b.OnStateUpdate(this, Info(s, r.time), 0);
            foreach (var b in Behs(r, s)) b.OnStateIK(this, Info(s, r.time), 0);
        }

        static AnimatorState Enter(AnimatorState s)
        {
            while (s.isMachine && s.defaultState != null) s = s.defaultState;
            return s;
        }

        void Switch(Rt r, AnimatorState to)
        {
            var from = r.current;
            r.pending = null;
            if (from != null)
            {
                foreach (var b in Behs(r, from)) b.OnStateExit(this, Info(from, r.time), 0);
                for (var m = from.parent; m != null && m.parent != null && !m.Contains(to); m = m.parent)
                    foreach (var b in Copies(r, m)) b.OnStateMachineExit(this, m.fullPathHash);
            }
            var entered = new List<AnimatorState>();
            for (var m = to.parent; m != null && m.parent != null && !m.Contains(from); m = m.parent) entered.Insert(0, m);
            foreach (var m in entered)
                foreach (var b in Copies(r, m)) b.OnStateMachineEnter(this, m.fullPathHash);
            r.current = to;
            r.time = 0f;
            foreach (var b in Behs(r, to)) b.OnStateEnter(this, Info(to, 0f), 0);
        }
    }
}
