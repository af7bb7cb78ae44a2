using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A polyline through points given in its object's local space. Distances and nearest points are
/// taken in the world's x/y plane (the game is 2D).
/// </summary>
public class RailLine : MonoBehaviour
{
    public List<Vector3> points = new List<Vector3>();

    Vector3 World(int i)
    {
        return transform.TransformPoint(points[i]);
    }

    public float Length
    {
        get
        {
            float length = 0;
            for (int i = 0; i < points.Count - 1; i++)
            {
                length += Vector2.Distance(World(i), World(i + 1));
            }
            return length;
        }
    }

    /// <summary>
    /// The world point at a distance along the line (clamped to its ends) and its tangent.
    /// </summary>
    public Vector3 PointAtDistance(float distance, out Vector3 tangent)
    {
        tangent = Vector3.right;
        for (int i = 0; i < points.Count - 1; i++)
        {
            Vector3 a = World(i);
            Vector3 b = World(i + 1);
            float segment = Vector2.Distance(a, b);
            tangent = (b - a).normalized;
            if (distance <= segment || i == points.Count - 2)
            {
                return Vector3.Lerp(a, b, segment > 0 ? Mathf.Clamp01(distance / segment) : 0);
            }
            distance -= segment;
        }
        return points.Count > 0 ? World(0) : transform.position;
    }

    /// <summary>
    /// The nearest point of the line to a world point: kn is the segment's index, tangent its
    /// direction, alpha the point's distance along the line as a fraction of its length. A
    /// polyline's nearest point is exact on each segment, so iterations (the search steps a curve
    /// would need) is not used.
    /// </summary>
    public Vector3 FindNearestPointWorld(Vector3 point, int iterations, ref int kn, ref Vector3 tangent, ref float alpha)
    {
        float best = float.MaxValue;
        float along = 0;
        float bestAlong = 0;
        Vector3 nearest = transform.position;
        for (int i = 0; i < points.Count - 1; i++)
        {
            Vector3 a = World(i);
            Vector3 b = World(i + 1);
            Vector2 ab = b - a;
            float segment = ab.magnitude;
            float t = segment > 0 ? Mathf.Clamp01(Vector2.Dot(point - a, ab) / (segment * segment)) : 0;
            Vector3 p = Vector3.Lerp(a, b, t);
            float d = Vector2.Distance(p, point);
            if (d < best)
            {
                best = d;
                nearest = p;
                kn = i;
                tangent = (b - a).normalized;
                bestAlong = along + segment * t;
            }
            along += segment;
        }
        alpha = along > 0 ? bestAlong / along : 0;
        return nearest;
    }
}
