using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The player's saved progress: one shared instance, read from the save file on first use and
/// written back by Save.
/// </summary>
[Serializable]
public class SaveScript
{
    private static SaveScript amd;
    public static SaveScript AMD { get { return amd ?? (amd = Load()); } }
    static string FilePath { get { return Path.Combine(Application.persistentDataPath, "save.json"); } }

    // Best medal tier (0 to 3) of each level, at flat index (world - 1) * 3 + (level - 1).
    public int[] Levels = new int[9];
    // Flat levels below it are complete, the one at it is open, later ones locked.
    public int HighestCompletedLevel;
    public int WhichWorld = 1;
    public int WhichLevel = 1;
    public int LastMenuOpen;
    public int NoOfTokens;

    // Tier reached in the current attempt; not saved.
    private int currentTier;

    int CurrentIndex { get { return (WhichWorld - 1) * 3 + (WhichLevel - 1); } }

    static SaveScript Load()
    {
        return File.Exists(FilePath) ? JsonUtility.FromJson<SaveScript>(File.ReadAllText(FilePath)) : new SaveScript();
    }

    public static void Save()
    {
        File.WriteAllText(FilePath, JsonUtility.ToJson(AMD));
    }

    public void NewGame()
    {
        Levels = new int[9];
        HighestCompletedLevel = 0;
        WhichWorld = 1;
        WhichLevel = 1;
        LastMenuOpen = 0;
        NoOfTokens = 0;
        currentTier = 0;
    }

    public void SetLevel(int world, int level)
    {
        WhichWorld = world;
        WhichLevel = level;
        currentTier = 0;
    }

    public void IncreaseTierInfo(int tier)
    {
        currentTier = tier;
        Levels[CurrentIndex] = Math.Max(Levels[CurrentIndex], tier);
    }

    public int GetCurrentTierOfLevel()
    {
        return currentTier;
    }

    public void Win()
    {
        HighestCompletedLevel = Math.Max(HighestCompletedLevel, CurrentIndex + 1);
    }

    public int GetTokenCount(ResourceTypes type)
    {
        return type == ResourceTypes.Persistent ? NoOfTokens : 0;
    }

    /// <summary>
    /// Takes one token when any is held and saves; returns how many were taken.
    /// </summary>
    public int TakeToken(ResourceTypes type)
    {
        if (type != ResourceTypes.Persistent || NoOfTokens <= 0)
            return 0;
        NoOfTokens--;
        Save();
        return 1;
    }
}
