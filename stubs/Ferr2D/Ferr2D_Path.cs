// Stand-in for Ferr2D's Ferr2D_Path: a terrain's path vertices (local space), raw or smoothed.
using System.Collections.Generic;
using UnityEngine;

public class Ferr2D_Path : MonoBehaviour
{
    public List<Vector2> pathVerts = new List<Vector2>();
    public bool closed;

    public List<Vector2> GetVertsRaw()
    {
        return new List<Vector2>(pathVerts);
    }

    // A Catmull-Rom curve through the vertices, each segment cut into pieces of about splitDist.
    public List<Vector2> GetVertsSmoothed(float splitDist, bool closed)
    {
        int n = pathVerts.Count;
        var result = new List<Vector2>();
        if (n < 3)
        {
            result.AddRange(pathVerts);
            return result;
        }
        int segs = closed ? n : n - 1;
        for (int i = 0; i < segs; i++)
        {
            Vector2 p0 = Vert(i - 1, closed), p1 = Vert(i, closed), p2 = Vert(i + 1, closed), p3 = Vert(i + 2, closed);
            float len = Vector2.Distance(p1, p2);
            int steps = splitDist > 0 ? Mathf.Max(1, Mathf.CeilToInt(len / splitDist)) : 1;
            for (int s = 0; s < steps; s++)
            {
                float t = (float)s / steps, t2 = t * t, t3 = t2 * t;
                result.Add(0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3));
            }
        }
        result.Add(closed ? pathVerts[0] : pathVerts[n - 1]);
        return result;
    }

    Vector2 Vert(int i, bool closed)
    {
        int n = pathVerts.Count;
        return pathVerts[closed ? (i + n) % n : Mathf.Clamp(i, 0, n - 1)];
    }
}
