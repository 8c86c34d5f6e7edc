/*
 * Keeps the persistent player profile: money, scores, play time, gift date, the skin list and the
 * equipped skin. The static constructor fills defaults, then Load overwrites them from save.dat,
 * so a missing file leaves a fresh profile. Save writes fields in a fixed order that Load's
 * version 2 branch reads back in the same order; a change to one must be mirrored in the other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PlayerData
{
    /// <summary>
    /// Written first in every save so Load can pick the matching layout.
    /// </summary>
    public static int Version = 2;
    private static int money;

    public static Action MoneyChanged;

    static PlayerData()
    {
        Initialize();
        Load();
    }

    public static int Money
    {
        get { return money; }
        set
        {
            if (money != value)
            {
                money = Mathf.Max(0, value);
                if (MoneyChanged != null)
                    MoneyChanged();
            }
        }
    }
    public static int LastScore { get; set; }
    public static int BestScore { get; set; }
    public static int TotalScore { get; set; }
    public static TimeSpan TotalPlayTime { get; set; }
    public static DateTime LastPlayDate { get; set; }
    public static DateTime NextGiftDate { get; set; }
    public static List<Skin> Skins { get; set; }
    public static Skin Skin { get; set; }

    public static void Initialize()
    {
        Money = 0;
        LastScore = BestScore = TotalScore = 0;
        TotalPlayTime = TimeSpan.Zero;
        LastPlayDate = DateTime.Now;
        NextGiftDate = DateTime.MinValue;
        // Each skin's Id must equal its list position plus one, because Load and the store index
        // Skins by Id - 1.
        Skins = new List<Skin>()
        {
            new Skin()
            {
                Id = 1,
                Name = "The Viking",
                Level = 1, // Starter
                PriceTier = 1
            },
            new Skin()
            {
                Id = 2,
                Name = "Icebreaker",
                PriceTier = 2
            },
            new Skin()
            {
                Id = 3,
                Name = "Firestorm",
                PriceTier = 2
            },
            new Skin()
            {
                Id = 4,
                Name = "Uniking",
                PriceTier = 3
            }
        };

        Skin = Skins[0];
    }

    public static void Load()
    {
        try
        {
            if (ES2.Exists("save.dat") == false)
                return;

            using (ES2Reader reader = ES2Reader.Create("save.dat"))
            {
                int version = reader.Read<int>();
                // A version other than 1 or 2 reads nothing further and keeps the defaults.
                if (version == 1)
                {
                    Money = reader.Read<int>();
                    LastScore = reader.Read<int>();
                    BestScore = reader.Read<int>();
                    TotalScore = reader.Read<int>();
                    // Version 1 stored play time as a DateTime counted from DateTime.MinValue;
                    // subtracting MinValue turns it back into a duration.
                    TotalPlayTime = reader.Read<DateTime>() - DateTime.MinValue;
                    LastPlayDate = reader.Read<DateTime>();
                    int equipedSkinId = reader.Read<int>();
                    // Only Level is taken from saved skins; names and price tiers always come from
                    // the defaults.
                    foreach (Skin savedSkin in reader.ReadList<Skin>())
                        Skins[savedSkin.Id - 1].Level = savedSkin.Level;
                    Skin = Skins[ equipedSkinId - 1 ];
                }
                else if (version == 2)
                {
                    Money = reader.Read<int>();
                    LastScore = reader.Read<int>();
                    BestScore = reader.Read<int>();
                    TotalScore = reader.Read<int>();
                    // Version 2 stores play time as raw ticks.
                    TotalPlayTime = TimeSpan.FromTicks(reader.Read<long>());
                    LastPlayDate = reader.Read<DateTime>();
                    NextGiftDate = reader.Read<DateTime>();
                    int equipedSkinId = reader.Read<int>();
                    foreach (Skin savedSkin in reader.ReadList<Skin>())
                        Skins[savedSkin.Id - 1].Level = savedSkin.Level;
                    Skin = Skins[ equipedSkinId - 1 ];
                }
            }
        }
        catch (Exception e)
        {
            // On an exception, fields already read keep their loaded values and the rest keep
            // their defaults.
            Debug.LogError(e.Message);
        }
    }

    public static void Save()
    {
        using (ES2Writer writer = ES2Writer.Create("save.dat"))
        {
            writer.Write(Version);
            writer.Write(Money);
            writer.Write(LastScore);
            writer.Write(BestScore);
            writer.Write(TotalScore);
            writer.Write(TotalPlayTime.Ticks);
            writer.Write(LastPlayDate);
            writer.Write(NextGiftDate);
            // The equipped skin is saved as its Id, which Load resolves back to a list entry.
            writer.Write(Skin.Id);
            writer.Write(Skins);
            writer.Save(false);
        }
    }
}
