/*
 * Serializable records for shop items, options, lifetime stats and lives, edited in the Unity
 * Inspector or stored as save data. They hold data only and have no methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

#region SHOP
[Serializable]
public class Character
{
    public string displayName;
    public GameObject prefab;
    public int characterNumber;
    /// <summary>
    /// A new Character starts with this name until the Inspector or loaded data replaces it.
    /// </summary>
    public string charName = "char_maxim";
    public Sprite icon;
    public GameObject rollBallPrefab;
    public GameObject worldmapPrefab;
}

[Serializable]
public class Hat
{
    public GameObject hatPrefab;
    public string hatName = string.Empty;
}

[Serializable]
public class GameLevelData
{
    public List<worldData> worlds;
}

[Serializable]
public class GameOptions
{
    public int lang;
    public bool alreadyPlayed;
    public bool hasRated;

    public bool invertYAxis;
    public JoyType joyType;
    public bool soundMusic = true;
    public bool soundFX = true;

    /// <summary>
    /// The default quality index applies only until saved options overwrite it.
    /// </summary>
    public int qualityLevel = 2;
    public bool displayTouchControls = true;
}

[Serializable]
public class GameStats
{
    public int collectedCoins;
    public int collectedBigCoins;
    public int collectedGems;
    public int jumpCount;
    public int wallJumpCount;
    public int trampolineJumpCount;
    public int EnnemyKillCount;
    public int deathCount;
    public int medalCount;
    public float runDistance;
    public float swimDistance;
    public float airDistance;
    public float jetPackDistance;
    public float playTime;
    public float maxLevelTime;

    /// <summary>
    /// Created inline, so a newly built GameStats never holds a null rating record.
    /// </summary>
    public RateData rateData = new RateData();
}

[Serializable]
public class LifeData
{
    /// <summary>
    /// A fresh LifeData starts with 5 lives.
    /// </summary>
    public int count = 5;
    /// <summary>
    /// Stamped once, when the object is built, in a fixed sortable format such as "2024-01-31
    /// 18:05:00". Deserialized data replaces it.
    /// </summary>
    public string timeToComplete = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
}

[Serializable]
public class StoreVirtualProduct
{
    public string identifier = string.Empty;
    public string category = string.Empty;
    public float price;

    /// <summary>
    /// A new product defaults to available and shown in the store, but not sold, selectable or
    /// selected.
    /// </summary>
    public bool available = true;
    public bool sold;
    public int quantity;

    public bool activeInStore = true;
    public bool selectable;
    public bool selected;
}
#endregion
