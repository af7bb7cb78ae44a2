/*
 * Serializable save state and small message types. SaveData holds profile, currency, purchases,
 * pending updates and per-level progress. PushInfo, MessageContent, PlayerDefinition and RateData
 * carry notifications, messages, upgrade levels and rating state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SaveData
{
    public bool GSPlayer = false;

    public string displayName = string.Empty;
    /// <summary>
    /// Matches the default life count in LifeData.
    /// </summary>
    public int livesCapacity = 5;

    /// <summary>
    /// Set by the constructor with the default DateTime format, which depends on culture, unlike
    /// LifeData's fixed format.
    /// </summary>
    public string modifTime;
    public bool alreadyPlayed = false;
    public bool firstSession = true;
    public bool hasRated = false;
    public RateData rateData;

    public string currentCharacter = string.Empty;

    public string currentHat = string.Empty;

    public int gems = 0;
    public int cogs = 0;

    public string products = string.Empty;

    public int GameSaveVersion = 0;

    /// <summary>
    /// The field initializer makes AllLevels false, but the constructor then sets it to true, so a
    /// new SaveData starts with AllLevels true.
    /// </summary>
    public bool GamePremium = false;
    public bool AllLevels = false;

    public List<string> dataToUpdate;
    /// <summary>
    /// The constructor assigns these same values again.
    /// </summary>
    public int cogsToAdd = 901901;
    public int gemsToAdd = 901901;
    public List<string> prodsToAdd;
    public List<LevelSaveData> levels;

    /// <summary>
    /// Runs after the field initializers, so any value set here wins. It also builds rateData and
    /// every list, so a fresh save has no null references.
    /// </summary>
    public SaveData()
    {
        displayName = string.Empty;
        livesCapacity = 5;
        modifTime = DateTime.Now.ToString();
        firstSession = true;
        gemsToAdd = 901901;
        cogsToAdd = 901901;
        AllLevels = true;
        rateData = new RateData();

        currentCharacter = string.Empty;
        currentHat = string.Empty;
        products = string.Empty;

        dataToUpdate = new List<string>();
        prodsToAdd = new List<string>();
        levels = new List<LevelSaveData>();
    }
}

[Serializable]
public class PushInfo
{
    public List<string> ids = new List<string>();
    public string msg = string.Empty;
}

[Serializable]
public class PlayerDefinition
{
    public string characterName;

    public int HealthLevel;
    public int SpeedLevel;
    public int JumpHeightLevel;
}

[Serializable]
public class MessageContent
{
    public string fromId;
    public string type;
    public string toId;
    public string msg;
    public string displayName;
    public string key;
}

[Serializable]
public class RateData
{
    public bool hasRated;
    public bool neverRate;
    public int numberOfSuggestions;
}
