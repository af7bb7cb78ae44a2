/*
 * Serializable level catalog and per-level progress. A worldData groups its Level definitions, and
 * each Level holds medal time limits and collection targets. LevelSaveData keeps the player's
 * result for one level by name, and links to its neighbours through previousLevel and nextLevel.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using DG.Tweening;

#region LEVEL
[Serializable]
public class worldData
{
    public string worldName;
    public int worldNumber;
    public bool unlocked;
    /// <summary>
    /// Starts as an empty list, so levels can be added to a new world without a null check.
    /// </summary>
    public List<Level> Levels = new List<Level>();
}

[Serializable]
public class Level
{
    [Header("Level Definition")]
    public string sceneName;
    public int worldNb;
    public int levelNumber;
    public bool defaultUnlock;
    public bool boss;
    public bool wip;
    /// <summary>
    /// Defaults to true, so a Level added in the Inspector counts as coming soon until the box is
    /// cleared.
    /// </summary>
    public bool comingSoon = true; 

    /// <summary>
    /// Thresholds get stricter from bronze to gold: 200, then 150, then 100.
    /// </summary>
    public int bronzeTime = 200;
    public int silverTime = 150;
    public int goldTime = 100;
    public int minCoins = 100;
    public int minEnnemies = 20;
}

[Serializable]
public class LevelSaveData
{
    [Header("v1")]
    public string levelName = string.Empty;
    public bool unlocked;
    public bool finished;
    public bool bought;
    public bool firstTimeUnlock;
    public bool boss;

    public bool firstOfWorld;

    public float bestTime;
    public bool bronze;
    public bool silver;
    public bool gold;

    /// <summary>
    /// One flag for each of three big pieces collected in the level.
    /// </summary>
    public bool bigPiece1;
    public bool bigPiece2;
    public bool bigPiece3;

    public int collectedCoins;
    public int collectedGems;
    public int ennemiesKilled;
    public int starCount;

    public bool GoldenCoin = false;
    public bool GoldenNano = false;
    public bool GoldenStage = false;

    public List<string> helperFriends = new List<string>();
    public List<string> askedHelperFriends = new List<string>();
    public string previousLevel = string.Empty;
    public string nextLevel = string.Empty;
}
#endregion
