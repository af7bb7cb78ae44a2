using UnityEngine;

/// <summary>
/// The first world's boss, as far as its cannon balls use it: it laughs when one hits the player.
/// </summary>
public class BossW1 : Boss
{
    public AudioSource laugh2Sound;
}
