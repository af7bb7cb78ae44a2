/*
 * Keeps the character and hat catalogs and records the player's choices in GameData's save,
 * raising static events after each change. Character lookups fall back to the first list entry
 * when nothing matches, while the hat lookup returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[DisallowMultipleComponent]
public class StoreManager : MonoBehaviour
{
    public static StoreManager instance;
    public static Action<string> OnCharacterChange;
    public static Action<string> OnHatChange;
    [Header("Characters")]
    public List<Character> characters = new List<Character>();

    [Header("Hats")]
    public List<Hat> hats = new List<Hat>();

    // Use this for initialization
    void Awake()
    {
        // Each Awake overwrites the static reference without a duplicate check, so the last one to
        // wake wins.
        instance = this;
    }

    /// <summary>
    /// The save is written before listeners are told, so handlers reading the save already see the
    /// new hat.
    /// </summary>
    public void EquipHat(string identifier)
    {
        GameData.instance.gameSave.currentHat = identifier;

        if (OnHatChange != null)
        {
            OnHatChange(identifier);
        }
    }
    public void SelectCharacter(string identifier)
    {
        GameData.instance.gameSave.currentCharacter = identifier;

        if (OnCharacterChange != null)
        {
            OnCharacterChange(identifier);
        }
    }

    /// <summary>
    /// Falls back to characters[0] when no name matches; an empty list makes that index throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public Character GetCharacter(string charName)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].charName == charName)
            {
                return characters[i];
            }
        }
        return characters[0];
    }

    public Character CurrentCharacter
    {
        get
        {
            // A null or empty saved character also resolves to the first character.
            if (GameData.instance.gameSave.currentCharacter != null && GameData.instance.gameSave.currentCharacter != string.Empty)
            {
                return GetCharacter(GameData.instance.gameSave.currentCharacter);
            }

            return characters[0];
        }
    }

    /// <summary>
    /// Same lookup by characterNumber, with the same first-entry fallback.
    /// </summary>
    public Character GetCharacter(int charNumber)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].characterNumber == charNumber)
            {
                return characters[i];
            }
        }
        return characters[0];
    }

    /// <summary>
    /// Returns the prefab of the first hat whose name equals the saved hat, or null when none does.
    /// </summary>
    public GameObject GetCurrentHat()
    {
        GameObject hat = null;
        for (int i = 0; i < hats.Count; i++)
        {
            if (hats[i].hatName == GameData.instance.gameSave.currentHat)
            {
                hat = hats[i].hatPrefab;
                break;
            }
        }
        return hat;
    }
}
