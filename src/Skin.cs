/*
 * A playable character, sold and upgraded in the store. The save keeps only its level, so the lock
 * follows it: level 0 is locked, and unlocking makes it level 1. The price follows the tier and
 * the level, so buying costs 100 x PriceTier and each upgrade costs more than the last. Equipping
 * makes it PlayerData.Skin, and the Loader then starts the scene "Mode" + Id.
 */
public class Skin : Equipment
{
    public Skin()
    {
        Type = EquipmentType.Skin;
    }

    public int Id { get; set; }
    public int PriceTier { get; set; }

    // Only false changes anything, so a save that sets IsLocked back beside Level, in either
    // order, cannot change the level.
    public override bool IsLocked
    {
        get { return Level == 0; }
        set { if (!value && Level == 0) Level = 1; }
    }

    // Set by Equipment's constructor and by the save; the price is always worked out.
    public override int Price
    {
        get { return 100 * PriceTier * (Level + 1); }
        set { }
    }

    public override void Equip()
    {
        PlayerData.Skin.Unequip();
        base.Equip();
        PlayerData.Skin = this;
    }
}
