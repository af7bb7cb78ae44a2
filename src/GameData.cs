using System;
using UnityEngine;

/// <summary>
/// The game's data, one instance kept across scenes (a second copy destroys itself): options, the
/// current level's results, the save and the PlayFab account once synced. GetTimeScale is the
/// game's time scale as last seen while not paused (0), which SocialManager restores after a pause.
/// </summary>
public class GameData : MonoBehaviour
{
    public static GameData instance;
    public static Action OnFinishSyncing;

    public GameOptions options = new GameOptions();
    public LevelSaveData tempLevel = new LevelSaveData();
    public SaveData gameSave = new SaveData();

    public bool isSynced;
    public PlayFab.ClientModels.GetPlayerCombinedInfoResultPayload userInfo;
    public string playerID;

    float timeScale = 1;
    public float GetTimeScale
    {
        get { return timeScale; }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (Time.timeScale != 0)
        {
            timeScale = Time.timeScale;
        }
    }
}
