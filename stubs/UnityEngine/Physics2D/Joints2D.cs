// Stand-in for the engine's SliderJoint2D (UnityEngine): anchors kept as values, no constraint solved.
namespace UnityEngine
{
    public class SliderJoint2D : Behaviour
    {
        public Vector2 anchor, connectedAnchor;
        public Rigidbody2D connectedBody;
    }
}
