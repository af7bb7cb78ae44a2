// Stand-in for the ProtoAudio package: the namespace only (nothing of it is called).
namespace ProtoAudio
{
    internal static class Namespace
    {
    }
}
