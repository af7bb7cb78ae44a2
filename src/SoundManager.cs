using UnityEngine;

/// <summary>
/// The scene's shared audio sources.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource bossMusic;
    public AudioSource enemySound;
    public AudioSource endLevelMusic;

    void Awake()
    {
        instance = this;
    }
}
