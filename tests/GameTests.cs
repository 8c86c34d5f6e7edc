using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    static string Play(bool ai = false)
    {
        string folder = World.Start("Mode1", ai);
        World.Run(0.5f);
        World.Do("click Canvas/Start/Play");
        return folder;
    }

    // Once the HUD has opened, the idle hero is hit as enemies hit it; the game is over a real second later.
    static void Over()
    {
        World.Run(0.5f);
        Hero.gameObject.SendMessage("Hit", Vector3.up);
        World.Run(2f);
    }

    static Hero Hero { get { return World.Get<Hero>("Hero"); } }

    static string Text(string path) { return World.Get<Text>(path).text; }

    static bool Active(string path) { return Commands.Find(path).activeInHierarchy; }

    [Fact] // The Loader shows a loading line, then starts Mode1 for the starting skin.
    public void LoaderStartsMode1()
    {
        World.Start("Loader");
        World.Run(0.1f);
        Assert.True(Active("Canvas/Load"));
        Assert.NotEqual("", Text("Canvas/Load/Text"));
        World.Run(1f);
        Assert.Equal("Mode1", SceneManager.GetActiveScene().name);
    }

    [Fact] // Playground from the camera, Start panel then its Play button, menu music, the enemy below stays still.
    public void SceneStartsStill()
    {
        World.Start("Mode1");
        GlobalData.PlaygroundMaxLimit = Vector3.zero;
        EngineHost.Step();
        Assert.False(Active("Canvas/Start/Play"));
        World.Run(3f);
        Assert.True(Active("Canvas/Start/Play"));
        Assert.True(Vector3.Distance(new Vector3(2.6f, 5.4f), GlobalData.PlaygroundMaxLimit) < 0.01f);
        Assert.True(World.Logged("Audio Music: MenuTheme"));
        MeleeEnemy enemy = World.Get<MeleeEnemy>("Melee");
        Assert.Equal(new Vector3(0, -1.5f), enemy.transform.position);
        Assert.Equal(EnemyState.Warmup, enemy.State);
    }

    [Fact] // Play hides Start, opens the HUD at 0, fades to the game theme and spawns from the pool.
    public void PlayOpensHudAndSpawns()
    {
        Play();
        World.Run(1f);
        Assert.Equal(GameState.Play, GameData.State);
        Assert.False(Active("Canvas/Start"));
        Assert.True(Active("Canvas/HUD"));
        Assert.Equal("0", Text("Canvas/HUD/Count"));
        Assert.True(World.Logged("Audio Music: GameTheme"));
        Assert.Equal(2, GameData.EnemyCount);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Enemy>().Length);
    }

    [Fact] // A tap on the enemy below makes the hero dash through it: a kill, the HUD, effects and sounds.
    public void TapKillsEnemyBelow()
    {
        Play();
        World.Do("tap 360 490");
        World.Run(0.5f);
        Assert.Equal(1, GameData.KillCount);
        Assert.Equal(EnemyState.Dead, World.Get<MeleeEnemy>("Melee").State);
        Assert.Equal("1", Text("Canvas/HUD/Count"));
        Assert.NotNull(Commands.Find("Slash"));
        Assert.NotNull(Commands.Find("RainbowBlood"));
        Assert.True(World.Logged("Audio Fx: HeroAttack") && World.Logged("Audio Fx: EnemyHit"));
    }

    [Fact] // The melee enemy dashes into the idle hero, who dies and ends the game; laser and bomber fire from the pool.
    public void EnemiesAttackAndKillHero()
    {
        Play();
        PoolMaster.Spawn("Items", "Laser", new Vector3(2, 3));
        PoolMaster.Spawn("Items", "Bomber", new Vector3(-2, 3));
        World.Run(2f);
        Assert.Equal(HeroState.Dead, Hero.State);
        Assert.True(World.Logged("Audio Fx: EnemyAttack1") && World.Logged("Audio Fx: HeroHit1"));
        World.Run(2f);
        Assert.Equal(GameState.Over, GameData.State);
        Assert.True(World.Logged("Audio Fx: EnemyAttack4") && World.Logged("Audio Fx: EnemyAttack3"));
        Assert.NotNull(Commands.Find("LaserProjectile"));
        Assert.NotNull(Commands.Find("AreaProjectile"));
    }

    [Fact] // With the AI component the hero attacks the nearest living enemy by itself.
    public void AIAttacksNearest()
    {
        Play(true);
        World.Run(0.3f);
        Assert.Equal(EnemyState.Dead, World.Get<MeleeEnemy>("Melee").State);
        Assert.Equal(1, GameData.KillCount);
    }

    [Fact] // Game over saves, takes a screenshot, shows the result and a strip, sends analytics, brings back the menu music.
    public void GameOverSavesAndShowsResult()
    {
        string folder = Play();
        World.Do("tap 360 490");
        Over();
        Assert.True(File.Exists(Path.Combine(folder, "save.dat")));
        Assert.True(File.Exists(Path.Combine(folder, "screenshot.png")));
        PlayerData.Initialize();
        PlayerData.Load();
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { PlayerData.Money, PlayerData.LastScore, PlayerData.BestScore, PlayerData.TotalScore });
        Assert.True(PlayerData.TotalPlayTime > TimeSpan.Zero);
        Assert.True(Active("Canvas/Result"));
        Assert.Equal("1", Text("Canvas/Result/Score"));
        Assert.Equal("New Highscore!", Text("Canvas/Result/Best"));
        Assert.True(Active("Canvas/Result/GiftStrip") || Active("Canvas/Result/AdsStrip"));
        Assert.True(World.Logged("Analytics GameOver: Score=1"));
        Assert.StartsWith("Audio Music: MenuTheme", World.Log.Last(l => l.StartsWith("Audio Music")));
    }

    [Fact] // Play on the Result panel starts a fresh game.
    public void PlayAgain()
    {
        Play();
        Over();
        World.Do("click Canvas/Result/Play");
        World.Run(0.5f);
        Assert.Equal(GameState.Play, GameData.State);
        Assert.Equal(HeroState.Idle, Hero.State);
        Assert.True(Active("Canvas/HUD"));
        Assert.False(Active("Canvas/Result"));
    }

    [Fact] // Share sends the Android intent with the score message and the screenshot; the "Best N" result.
    public void ShareSendsIntent()
    {
        string folder = Play();
        PlayerData.BestScore = 5;
        Over();
        Assert.Equal("Best 5", Text("Canvas/Result/Best"));
        World.Do("click Canvas/Result/Share");
        Assert.True(World.Logged("ACTION_SEND") && World.Logged("startActivity"));
        Assert.True(World.Logged("I scored 0 on #") && World.Logged("My best is 5!"));
        Assert.True(World.Logged("file://" + folder + "/screenshot.png"));
    }

    [Fact] // The kill that reaches 25 adds the Laser to the spawns, and a high difficulty spawns more enemies, faster.
    public void SpawnerKindsAndPace()
    {
        Play();
        GameData.KillCount = 24;
        for (int i = 0; i < 40 && !Commands.Find("Laser"); i++)
        {
            foreach (MeleeEnemy enemy in UnityEngine.Object.FindObjectsOfType<MeleeEnemy>())
            {
                if (enemy.State != EnemyState.Dead) enemy.SendMessage("Hit", Vector3.up);
            }
            World.Run(0.25f);
        }
        Assert.NotNull(Commands.Find("Laser"));
        int count = GameData.EnemyCount;
        GameData.KillCount = 100;
        World.Run(1.5f);
        Assert.True(GameData.EnemyCount >= count + 3);
    }

    [Fact] // The dash stops at the playground's edge.
    public void DashStaysInPlayground()
    {
        Play();
        World.Do("tap 0 640");
        World.Run(0.5f);
        Assert.Equal(-2.6f, Hero.transform.position.x, 2);
    }

    [Fact] // A hero hit while attacking survives, hit while recovering dies; time slows until game over a real second later.
    public void HeroHitBranches()
    {
        Play();
        World.Do("tap 0 640");
        Hero.gameObject.SendMessage("Hit", Vector3.up);
        Assert.Equal(HeroState.Attack, Hero.State);
        World.Run(0.25f);
        Assert.Equal(HeroState.Recover, Hero.State);
        Hero.gameObject.SendMessage("Hit", Vector3.up);
        Assert.Equal(HeroState.Dead, Hero.State);
        Assert.Equal(0.2f, Time.timeScale);
        World.Run(0.9f);
        Assert.Equal(GameState.Play, GameData.State);
        World.Run(0.2f);
        Assert.Equal(GameState.Over, GameData.State);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact] // Enemies and effects come from the pool and are reused once despawned or finished; an active copy is not.
    public void PoolReuses()
    {
        World.Start("Mode1");
        World.Run(1f);
        GameObject melee = Commands.Find("Melee"), cloud = Commands.Find("Cloud2");
        Assert.False(cloud.activeSelf);
        Assert.Same(cloud, PoolMaster.SpawnReference("FX", "Cloud2"));
        PoolMaster.Despawn("Items");
        Assert.False(melee.activeSelf);
        PoolMaster.Spawn("Items", "Melee", Vector3.one);
        Assert.True(melee.activeSelf);
        Assert.Equal(Vector3.one, melee.transform.position);
        PoolMaster.Spawn("Items", "Melee", Vector3.zero);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<MeleeEnemy>().Length);
    }
}
