// Stand-in for the engine's SliderJoint2D (UnityEngine): its anchor kept as a value, no constraint solved.
namespace UnityEngine
{
    public class SliderJoint2D : Behaviour
    {
        public Vector2 connectedAnchor;
    }
}
