/*
 * Holds the per-round shared state: game state, the Player-tagged object, kill count, enemy count
 * and difficulty. Each counter raises its change event when set to a new value. The static
 * constructor runs Initialize so values exist on first access.
 */
using System;
using UnityEngine;

public enum GameState { Start, Play, Pause, Over }

public static class GameData
{
    private static int killCount;
    private static int enemyCount;
    private static float difficulty;

    public static Action KillCountChanged;
    public static Action EnemyCountChanged;
    public static Action DifficultyChanged;

    static GameData()
    {
        Initialize();
    }

    public static GameState State { get; set; }
    public static GameObject Hero { get; set; }
    public static int KillCount
    {
        get { return killCount; }
        set
        {
            if (killCount != value)
            {
                // Negative values are stored as 0.
                killCount = Mathf.Max(0, value);
                if (KillCountChanged != null)
                    KillCountChanged();
            }
        }
    }
    public static int EnemyCount
    {
        get { return enemyCount; }
        set
        {
            if (enemyCount != value)
            {
                enemyCount = Mathf.Max(0, value);
                if (EnemyCountChanged != null)
                    EnemyCountChanged();
            }
        }
    }
    public static float Difficulty
    {
        get { return difficulty; }
        set
        {
            if (difficulty != value)
            {
                // Stored clamped to 0..1, so setting 1.3 stores 1.
                difficulty = Mathf.Clamp01(value);
                if (DifficultyChanged != null)
                    DifficultyChanged();
            }
        }
    }

    public static void Initialize()
    {
        KillCount = 0;
        EnemyCount = 0;
        Difficulty = 0;

        // Looked up by tag on every reset, so it follows whichever object is tagged Player at that
        // moment.
        Hero = GameObject.FindGameObjectWithTag("Player");
    }
}
