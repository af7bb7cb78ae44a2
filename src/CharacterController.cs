/*
 * Pairs each kind of ground surface with the left-foot, right-foot and landing clips it plays.
 */
using UnityEngine;

using Rewired;

public enum GroundSurface
{
    Concrete,
    Earth,
    Metal,
    Foliage,
    Sand,
    Wood,
    Snow
}

[System.Serializable]
public class FootSound
{
    public GroundSurface surface;
    public AudioClip leftFoot, rightFoot;
    public AudioClip land;
}
