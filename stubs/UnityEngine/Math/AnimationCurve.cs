// Stand-in for the engine's AnimationCurve (UnityEngine): the project only holds one in an inspector field.
namespace UnityEngine
{
    [System.Serializable]
    public class AnimationCurve
    {
    }
}
