// Stand-in for the engine's event delegates (UnityEngine.Events) and UnityEngine.Diagnostics, as far as the files name them.
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.Diagnostics
{
    public enum ForcedCrashCategory { AccessViolation, FatalError, Abort, PureVirtualFunction }
}
