/*
 * Tests whole scenes end to end. World.Start loads a scene, World.Do sends text commands ("click
 * path", "drag path amount", "key Escape") and World.Run advances time. The tests then read UI
 * text, active state, PlayerData and the active scene. Restart reinitialises PlayerData and
 * reloads it from the save file, so a value that survives it was saved. SaveVersions writes a save
 * file by hand with ES2Writer to check loading of that layout.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Waits out the 1.5 s intro, presses Play and sends no input for 6 s. The round must end by
    /// itself within that time, or the state assert fails.
    /// </summary>
    static void PlayUntilOver()
    {
        World.Run(1.5f);
        World.Do("click Canvas/Start/Play");
        World.Run(6f);
        Assert.Equal(GameState.Over, GameData.State);
    }

    static string Text(string path) { return World.Get<Text>(path).text; }

    /// <summary>
    /// activeInHierarchy, so an object under an inactive parent counts as inactive.
    /// </summary>
    static bool Active(string path) { return Commands.Find(path).activeInHierarchy; }

    /// <summary>
    /// Initialize before Load resets everything first, so only values read back from the save
    /// remain.
    /// </summary>
    static void Restart() { PlayerData.Initialize(); PlayerData.Load(); }

    // A ready gift gives coins, saves, shows the reward, starts the countdown and schedules notifications.
    [Fact]
    public void GiftGivesCoinsAndCountsDown()
    {
        World.Start("Mode1");
        PlayUntilOver();
        int money = PlayerData.Money;
        Assert.True(Active("Canvas/Result/GiftStrip/Button"));
        World.Do("click Canvas/Result/GiftStrip/Button");
        // The gift is the rise in money, which must be one of the five listed amounts and is shown
        // as the reward text.
        int gift = PlayerData.Money - money;
        Assert.Contains(gift, new[] { 50, 100, 150, 200, 400 });
        Assert.Equal(gift.ToString(), Text("Canvas/Result/Reward"));
        Assert.True(Active("Canvas/Result/Reward"));
        Assert.False(Active("Canvas/Result/GiftStrip/Button"));
        // Claiming the gift schedules three notifications.
        Assert.Equal(3, NativeNotification.Scheduled.Count);
        World.Run(1.5f);
        Assert.False(Active("Canvas/Result/Reward"));
        // The countdown starts at six hours. After 1.5 s it reads "05:59:5" followed by the
        // seconds.
        Assert.StartsWith("05:59:5", Text("Canvas/Result/GiftStrip/Timer/Text"));
        Restart();
        Assert.Equal(money + gift, PlayerData.Money);
        // After reload the next gift is still more than 5.9 hours away, so the new date was saved.
        Assert.True(PlayerData.NextGiftDate > DateTime.Now.AddHours(5.9));
    }

    // The ad strip shows a rewarded video; a finished one gives 20 coins and shows the reward.
    [Fact]
    public void RewardedAdGives20Coins()
    {
        World.Start("Mode1");
        // A gift an hour away keeps the gift strip inactive, and the ad strip is the one on offer.
        PlayerData.NextGiftDate = DateTime.Now.AddHours(1);
        PlayUntilOver();
        int money = PlayerData.Money;
        Assert.False(Active("Canvas/Result/GiftStrip"));
        World.Do("click Canvas/Result/AdsStrip/Button");
        Assert.True(World.Logged("rewardedVideo"));
        World.Run(1.5f);
        // Once the 1.5 s run is over, exactly 20 coins have been added, the ad strip is gone and
        // the reward reads "20".
        Assert.Equal(money + 20, PlayerData.Money);
        Assert.False(Active("Canvas/Result/AdsStrip"));
        Assert.True(Active("Canvas/Result/Reward"));
        Assert.Equal("20", Text("Canvas/Result/Reward"));
    }

    // Pause stops time and music, resume brings both back.
    [Fact]
    public void PauseAndResume()
    {
        World.Start("Mode1");
        World.Run(1.5f);
        World.Do("click Canvas/Start/Play");
        World.Run(0.5f);
        // Reads SoundManager's private "music" field by reflection to check the AudioSource
        // directly.
        var music = (AudioSource)typeof(SoundManager).GetField("music", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SoundManager.Instance);
        Assert.True(music.isPlaying);
        World.Do("click Canvas/HUD/Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(music.isPlaying);
        // Eight seconds is longer than the six PlayUntilOver needs to end a round, yet with
        // timeScale at 0 the state stays Pause.
        World.Run(8f);
        Assert.Equal(GameState.Pause, GameData.State);
        World.Do("click Canvas/HUD/Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(music.isPlaying);
        Assert.Equal(GameState.Play, GameData.State);
    }

    // Escape quits on Start, goes to the Loader after game over, and steps back out of the store.
    [Fact]
    public void BackKey()
    {
        World.Start("Mode1");
        World.Run(1.5f);
        World.Do("key Escape");
        Assert.True(EngineHost.QuitRequested);

        // Each case reloads its own scene with World.Start.
        World.Start("Mode1");
        PlayUntilOver();
        World.Do("key Escape");
        Assert.Equal("Loader", SceneManager.GetActiveScene().name);

        World.Start("Store");
        World.Run(1f);
        World.Do("click Canvas/Store/Credits");
        World.Run(1f);
        // From Credits, Escape first returns to the Store page; the second Escape below leaves for
        // the Loader.
        World.Do("key Escape");
        World.Run(1f);
        Assert.True(Active("Canvas/Store"));
        Assert.False(Active("Canvas/Credits"));
        World.Do("key Escape");
        Assert.Equal("Loader", SceneManager.GetActiveScene().name);
    }

    // The store opens on the equipped skin; a swiped-to locked skin is bought, kept, upgraded, equipped and played.
    [Fact]
    public void StoreBuysUpgradesAndEquips()
    {
        World.Start("Mode1");
        PlayerData.Money = 1000;
        World.Run(1.5f);
        World.Do("click Canvas/Start/Store");
        World.Run(1f);
        // The store opens on the equipped skin, which here is "The Viking" at level 1.
        Assert.Equal("The Viking", Text("Canvas/Store/Skins/Name"));
        Assert.Equal("Level 1/10", Text("Canvas/Store/Skins/Level"));
        // A drag to 0.34 ends on Icebreaker, the skin at position 1/3 that the last assert expects
        // once it is equipped.
        World.Do("drag Canvas/Store/Skins/Scroll 0.34");
        World.Run(1f);
        Assert.Equal("Icebreaker", Text("Canvas/Store/Skins/Name"));
        Assert.Equal("Locked", Text("Canvas/Store/Skins/Level"));
        Assert.Equal("200", Text("Canvas/Store/Skins/Play/Price"));
        World.Do("click Canvas/Store/Skins/Play");
        // Buying costs 200 (1000 to 800) and unlocks the skin at level 1.
        Assert.Equal(800, PlayerData.Money);
        Assert.Equal("Level 1/10", Text("Canvas/Store/Skins/Level"));

        Restart();
        SceneManager.LoadScene("Store");
        World.Run(1f);
        World.Do("drag Canvas/Store/Skins/Scroll 0.34");
        World.Run(1f);
        // After Restart and a scene reload the bought skin is still level 1, so the purchase was
        // saved.
        Assert.Equal("Level 1/10", Text("Canvas/Store/Skins/Level"));
        Assert.Equal("400", Text("Canvas/Store/Skins/Upgrade/Price"));
        World.Do("click Canvas/Store/Skins/Upgrade");
        // The upgrade costs 400 (800 to 400) and raises the level to 2.
        Assert.Equal(400, PlayerData.Money);
        Assert.Equal("Level 2/10", Text("Canvas/Store/Skins/Level"));
        Restart();
        World.Do("click Canvas/Store/Skins/Play");
        World.Run(2f);
        // Play on an owned skin loads Mode2 after the 2 s run.
        Assert.Equal("Mode2", SceneManager.GetActiveScene().name);
        Restart();
        World.Do("click Canvas/Start/Store");
        World.Run(1f);
        // The store reopens on Icebreaker at level 2 with the scroll at 1/3 (to 3 decimals), so
        // the equipped skin was saved.
        Assert.Equal("Icebreaker", Text("Canvas/Store/Skins/Name"));
        Assert.Equal("Level 2/10", Text("Canvas/Store/Skins/Level"));
        Assert.Equal(1f / 3, World.Get<ScrollRect>("Canvas/Store/Skins/Scroll").horizontalNormalizedPosition, 3);
    }

    // Credits and IAP pages open from the store page and go back to it.
    [Fact]
    public void StorePages()
    {
        World.Start("Store");
        World.Run(1f);
        // Each page opens from the Store page and its own Back button returns there.
        foreach (string page in new[] { "Credits", "IAP" })
        {
            World.Do("click Canvas/Store/" + page);
            World.Run(1f);
            Assert.True(Active("Canvas/" + page));
            Assert.False(Active("Canvas/Store"));
            World.Do("click Canvas/" + page + "/Back");
            World.Run(1f);
            Assert.True(Active("Canvas/Store"));
            Assert.False(Active("Canvas/" + page));
        }
    }

    // The IAP page shows the packs from the billing stand-in, swipes between them, and a purchase is declined.
    [Fact]
    public void InAppPurchases()
    {
        World.Start("Store");
        World.Run(1f);
        World.Do("click Canvas/Store/IAP");
        World.Run(1f);
        Assert.Equal(3, Purchaser.Products.Length);
        Assert.Equal("1000 Unicoins", Text("Canvas/IAP/Products/Title"));
        Assert.Equal("Get 1000 unicoins", Text("Canvas/IAP/Products/Description"));
        Assert.Equal("$1.00", Text("Canvas/IAP/Products/Purchase/Text"));
        // Dragging to the middle of the scroll shows the "5000 Unicoins" pack.
        World.Do("drag Canvas/IAP/Scroll 0.5");
        World.Run(1f);
        Assert.Equal("5000 Unicoins", Text("Canvas/IAP/Products/Title"));
        World.Do("click Canvas/IAP/Products/Purchase");
        World.Run(0.1f);
        Assert.True(World.Logged("Purchase: FAILED"));
        // The declined purchase logs "Purchase: FAILED" and leaves money at its starting 0.
        Assert.Equal(0, PlayerData.Money);
    }

    // PlayerData saves and loads its file, the equipped skin and levels kept.
    [Fact]
    public void SaveAndLoad()
    {
        World.Start();
        PlayerData.Money = 123;
        PlayerData.BestScore = 45;
        PlayerData.TotalPlayTime = TimeSpan.FromMinutes(3);
        PlayerData.NextGiftDate = new DateTime(2030, 1, 2);
        PlayerData.Skins[2].Level = 3;
        // Skins[2] holds id 3 (the assert below expects 3), and it is equipped at level 3.
        PlayerData.Skin = PlayerData.Skins[2];
        PlayerData.Save();
        Restart();
        Assert.Equal(123, PlayerData.Money);
        Assert.Equal(45, PlayerData.BestScore);
        Assert.Equal(TimeSpan.FromMinutes(3), PlayerData.TotalPlayTime);
        Assert.Equal(new DateTime(2030, 1, 2), PlayerData.NextGiftDate);
        Assert.Equal(3, PlayerData.Skin.Id);
        Assert.Equal(3, PlayerData.Skin.Level);
        // Skins[1] stays locked: only the equipped skin's level was changed.
        Assert.True(PlayerData.Skins[1].IsLocked);
    }

    // A version 1 file loads; a missing file keeps defaults; a damaged one logs an error and keeps defaults.
    [Fact]
    public void SaveVersions()
    {
        string folder = World.Start();
        using (ES2Writer w = ES2Writer.Create("save.dat"))
        {
            // The layout written after the version number is four ints, play time as
            // DateTime.MinValue plus two minutes, the last play date, the equipped skin id 4 and a
            // one-skin list.
            w.Write(1);
            foreach (int i in new[] { 500, 7, 9, 30 }) w.Write(i);
            w.Write(DateTime.MinValue.AddMinutes(2));
            w.Write(new DateTime(2020, 5, 6));
            w.Write(4);
            w.Write(new List<Skin> { new Skin { Id = 4, Level = 5 } });
            w.Save(false);
        }
        Restart();
        Assert.Equal(500, PlayerData.Money);
        // Money is the first of the four ints and BestScore the third, so 500 and 9. The values 7
        // and 30 are not checked.
        Assert.Equal(9, PlayerData.BestScore);
        // The play time was stored as an offset from DateTime.MinValue, so it reads back as a
        // two-minute TimeSpan.
        Assert.Equal(TimeSpan.FromMinutes(2), PlayerData.TotalPlayTime);
        Assert.Equal(new DateTime(2020, 5, 6), PlayerData.LastPlayDate);
        Assert.Equal(4, PlayerData.Skin.Id);
        Assert.Equal(5, PlayerData.Skin.Level);

        File.Delete(Path.Combine(folder, "save.dat"));
        Restart();
        Assert.Equal(0, PlayerData.Money);
        Assert.Equal(1, PlayerData.Skin.Id);
        // A missing file gives defaults (0 money, skin 1) and logs no error, which makes the error
        // after the next step come from the damaged file.
        Assert.False(World.Logged("Error: "));

        File.WriteAllBytes(Path.Combine(folder, "save.dat"), new byte[] { 3, 1, 2, 250, 9, 9 });
        Restart();
        Assert.True(World.Logged("Error: "));
        Assert.Equal(0, PlayerData.Money);
        Assert.Equal(1, PlayerData.Skin.Id);
    }

    // The store's upgradable, too poor, maxed and locked skins.
    [Fact]
    public void StoreSkinStates()
    {
        World.Start("Store");
        // The level is set before the store opens, so the page shows 9/10 with a price of 1000.
        PlayerData.Skins[0].Level = 9;
        World.Run(1f);
        Assert.Equal("Level 9/10", Text("Canvas/Store/Skins/Level"));
        Assert.Equal("1000", Text("Canvas/Store/Skins/Upgrade/Price"));
        World.Do("click Canvas/Store/Skins/Upgrade");
        // With the starting 0 money the click changes nothing.
        Assert.Equal(9, PlayerData.Skins[0].Level);
        PlayerData.Money = 1000;
        World.Do("click Canvas/Store/Skins/Upgrade");
        Assert.Equal(0, PlayerData.Money);
        // With exactly 1000 the upgrade to level 10 spends everything, shows "Level Max" and hides
        // the Upgrade button.
        Assert.Equal("Level Max", Text("Canvas/Store/Skins/Level"));
        Assert.False(Active("Canvas/Store/Skins/Upgrade"));

        World.Do("drag Canvas/Store/Skins/Scroll 1");
        World.Run(1f);
        Assert.Equal("Uniking", Text("Canvas/Store/Skins/Name"));
        Assert.Equal("Locked", Text("Canvas/Store/Skins/Level"));
        Assert.Equal("300", Text("Canvas/Store/Skins/Play/Price"));
        Assert.False(Active("Canvas/Store/Skins/Upgrade"));
        // Money is still 0, so Play on the locked 300-coin skin neither buys it nor leaves the
        // store.
        World.Do("click Canvas/Store/Skins/Play");
        Assert.Equal("Locked", Text("Canvas/Store/Skins/Level"));
        Assert.Equal("Store", SceneManager.GetActiveScene().name);
    }

    // A gift not yet ready shows its timer, hides its button and gives nothing until the time comes.
    [Fact]
    public void GiftBeforeReady()
    {
        World.Start("Mode1");
        PlayUntilOver();
        GameObject strip = Commands.Find("Canvas/Result/GiftStrip");
        PlayerData.NextGiftDate = DateTime.Now.AddHours(2);
        // Turning the strip off and on makes it read the new date. The assert after the run shows
        // the button hidden and the timer at "01:59:5" plus seconds.
        strip.SetActive(false);
        strip.SetActive(true);
        World.Run(0.1f);
        Assert.False(Active("Canvas/Result/GiftStrip/Button"));
        Assert.StartsWith("01:59:5", Text("Canvas/Result/GiftStrip/Timer/Text"));
        int money = PlayerData.Money;
        // Notifications are cleared first, so the empty check below covers only this GetGift call.
        NativeNotification.ClearNotifications();
        // Called before the gift is ready, GetGift adds no money and schedules nothing.
        strip.GetComponent<GiftStrip>().GetGift();
        Assert.Equal(money, PlayerData.Money);
        Assert.Empty(NativeNotification.Scheduled);
        PlayerData.NextGiftDate = DateTime.Now;
        // With the date moved to now, the strip shows its button and hides its timer within 0.1 s
        // of running.
        World.Run(0.1f);
        Assert.True(Active("Canvas/Result/GiftStrip/Button"));
        Assert.False(Active("Canvas/Result/GiftStrip/Timer"));
    }

    // A paid purchase adds its pack's coins (nothing for an unknown id) and saves.
    [Fact]
    public void PaidPurchases()
    {
        World.Start("Store");
        World.Run(1f);
        World.Do("click Canvas/Store/IAP");
        World.Run(1f);
        Purchaser purchaser = World.Get<Purchaser>("Canvas/IAP");
        foreach (string id in Purchaser.ProductNames.Concat(new[] { "other" }))
        {
            // Every known product id plus the unknown "other" goes through ProcessPurchase. The
            // total is 16000 and "other" adds nothing.
            purchaser.ProcessPurchase(new PurchaseEventArgs(new Product(id)));
        }
        Assert.Equal(16000, PlayerData.Money);
        Restart();
        // The total survives Restart, so each purchase was saved.
        Assert.Equal(16000, PlayerData.Money);
    }
}
