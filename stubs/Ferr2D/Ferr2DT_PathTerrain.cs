// Stand-in for Ferr2D's Ferr2DT_PathTerrain: the terrain settings, beside its path and its (mesh) renderer.
using UnityEngine;

[RequireComponent(typeof(Ferr2D_Path), typeof(Renderer))]
public class Ferr2DT_PathTerrain : MonoBehaviour
{
    public float pixelsPerUnit = 32;
    public Color vertexColor = Color.white;
    public bool smoothPath;
    public float splitDist = 1;
}
