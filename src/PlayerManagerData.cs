using UnityEngine;

/// <summary>
/// The player's state flags, read and set by PlayerManager and its callers (carts, ladders, the
/// boss cinematic, the rolling state). canPlay off freezes the player; activeInputs off keeps it
/// under gravity but ignores its input. facing is 1 (right) or -1 (left).
/// </summary>
[System.Serializable]
public class PlayerStates
{
    public bool canPlay = true;
    public bool activeInputs = true;
    public bool grounded;
    public bool inChariot;
    public Chariot chariot;
    public bool Orient = true;
    public int facing = 1;
    public bool onLadder;
    public float timeOnFlat;
    public bool isRolling;
    public bool inWater;
    public bool isInTunnel;
}

/// <summary>The player's tuning: run speed, jump take-off speed, climbing speed (units/s).</summary>
[System.Serializable]
public class PlayerParams
{
    public float runSpeed = 6f;
    public float jumpForce = 12f;
    public float climbSpeed = 3f;
}

/// <summary>Helper transforms in the player's rig: the pivot the rolling model spins around.</summary>
[System.Serializable]
public class PlayerDummies
{
    public Transform RotatePivot;
}

/// <summary>The player's audio sources; Play starts one, looping or not.</summary>
[System.Serializable]
public class PlayerSounds
{
    public AudioSource rolling;

    public void Play(AudioSource source, bool loop)
    {
        if (source)
        {
            source.loop = loop;
            source.Play();
        }
    }
}
