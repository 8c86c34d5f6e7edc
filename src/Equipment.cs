/*
 * Holds an item's level, lock and equip flags and its price. Unlock and Upgrade spend
 * PlayerData.Money only when it covers Price, and otherwise do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;

public enum EquipmentType { Skin, Special, Body, Weapon }

public class Equipment
{
    private int LevelMax = 10;

    public Equipment()
    {
        // Price defaults to 1; Price and IsLocked are virtual so derived types can supply their
        // own.
        Price = 1;
    }

    public string Name { get; set; }
    public EquipmentType Type { get; set; }
    public int Level { get; set; }
    public virtual bool IsLocked { get; set; }
    public bool IsEquiped { get; set; }
    /// <summary>
    /// Fraction of the level cap of 10, e.g. Level 5 gives 0.5 and Level 10 gives 1.
    /// </summary>
    public float LevelNormalized { get { return (float)Level / LevelMax; } }
    public virtual int Price { get; set; }

    public virtual void Equip()
    {
        IsEquiped = true;
    }

    public void Unequip()
    {
        IsEquiped = false;
    }

    public void Unlock()
    {
        if (PlayerData.Money >= Price)
        {
            PlayerData.Money -= Price;
            IsLocked = false;
        }
    }

    public void Upgrade()
    {
        // Upgrading stops at LevelMax. The analytics event reports the level reached after the
        // increment.
        if (Level < LevelMax && PlayerData.Money >= Price)
        {
            PlayerData.Money -= Price;
            Level++;
            Analytics.CustomEvent("Upgrade", new System.Collections.Generic.Dictionary<string, object>()
            {
                { "Name", Name },
                { "Type", Type.ToString() },
                { "Level", Level }
            });
        }
    }
}
