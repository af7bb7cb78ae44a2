using UnityEngine;

/// <summary>
/// A point riding a rail's line: setting distance places it at once (clamped to the line's ends,
/// turned along the line), and each frame it moves on by speed units per second.
/// </summary>
public class RailDummy : MonoBehaviour
{
    public Rail rail;
    public float speed;
    float _distance;

    public float distance
    {
        get { return _distance; }
        set
        {
            _distance = Mathf.Clamp(value, 0, rail.railLength);
            Vector3 tangent;
            transform.position = rail.line.PointAtDistance(_distance, out tangent);
            transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(tangent.y, tangent.x) * Mathf.Rad2Deg);
        }
    }

    void Update()
    {
        if (speed != 0)
        {
            distance = _distance + speed * Time.deltaTime;
        }
    }
}
