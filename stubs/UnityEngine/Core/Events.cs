// Stand-in for the engine's event delegates (UnityEngine.Events) and UnityEngine.Diagnostics, as far as the files name them.
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction();

    // An inspector event: calls its listeners in order.
    public class UnityEvent
    {
        UnityAction calls;
        public void AddListener(UnityAction call) { calls += call; }
        public void Invoke() { calls?.Invoke(); }
    }
}

namespace UnityEngine.Diagnostics
{
    public enum ForcedCrashCategory { AccessViolation, FatalError, Abort, PureVirtualFunction }
}
