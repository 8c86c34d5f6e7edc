/*
 * Runs the session as a state machine over GameData.State. Start shows the start panel with menu
 * music, Play swaps to the HUD and game theme, and Pause freezes time. Over banks the kill count
 * into PlayerData, saves and shows the results. Kill-count changes feed difficulty, and camera
 * size changes recompute the playground bounds.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class Game : MonoBehaviour
{
    private DateTime StartTime;
    public AudioClip GameTheme;
    public AudioClip MenuTheme;

    private CameraSize cameraSize;

    void Awake()
    {
        cameraSize = Camera.main.GetComponent<CameraSize>();
    }

    void Start()
    {
        Initialize();

        PanelManager.Instance.Initialize();
        PanelManager.Instance.ShowPanel("Start", null);

        SoundManager.Instance.MusicVolume = 0.25f;
        SoundManager.Instance.PlayMusic(MenuTheme);

        GameData.State = GameState.Start;

        // Places one item at (0, -1.5, 0) before play begins; it counts in GameData.EnemyCount
        // like any other spawn.
        FindObjectOfType<Spawner>().Spawn(Vector3.down * 1.5f);
    }

    public void Initialize()
    {
        GlobalData.Initialize();
        // GameData must reset before Spawner.Initialize. Resetting KillCount to 0 fires
        // KillCountChanged, and the spawner then clears its bag and refills it for kill count 0.
        GameData.Initialize();

        FindObjectOfType<Hero>().Initialize();
        FindObjectOfType<Spawner>().Initialize();
    }

    public void OnEnable()
    {
        cameraSize.SizeChanged += GlobalData.Initialize;
        GameData.KillCountChanged += OnKillCountChanged;
    }

    public void OnDisable()
    {
        cameraSize.SizeChanged -= GlobalData.Initialize;
        GameData.KillCountChanged -= OnKillCountChanged;
    }

    void Update()
    {
        switch (GameData.State)
        {
            case GameState.Start:
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    Application.Quit();
                }
                break;
            case GameState.Play:
                break;
            case GameState.Pause:
                break;
            case GameState.Over:
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    SceneManager.LoadScene("Loader");
                }
                break;
        }
    }

    public void Pause()
    {
        if (GameData.State == GameState.Play)
        {
            SoundManager.Instance.PauseMusic();
            // A time scale of 0 stops Time.time, so the Hero and Spawner timers don't advance
            // while paused.
            Time.timeScale = 0.0f;
            GameData.State = GameState.Pause;
        }
    }

    public void Resume()
    {
        if (GameData.State == GameState.Pause)
        {
            SoundManager.Instance.ResumeMusic();
            Time.timeScale = 1.0f;
            GameData.State = GameState.Play;
        }
    }

    public void Play()
    {
        if (GameData.State != GameState.Play)
        {
            PanelManager.Instance.HideAll();
            PanelManager.Instance.ShowPanel("HUD", null);

            FadeMusic(GameTheme, 0.2f);

            // Play time measured from here is added to PlayerData.TotalPlayTime in Over.
            StartTime = DateTime.Now;

            GameData.State = GameState.Play;
        }
    }

    public void Restart()
    {
        Initialize();
        Play();
    }

    public void Over()
    {
        // The state check makes the end-of-round bookkeeping run once, even if Over is called
        // again.
        if (GameData.State != GameState.Over)
        {
            GameData.State = GameState.Over;

            // Each kill is worth one coin, e.g. 30 kills adds 30 to Money and replaces BestScore
            // only if it beats the old best.
            PlayerData.Money += GameData.KillCount;
            PlayerData.LastScore = GameData.KillCount;
            PlayerData.BestScore = GameData.KillCount > PlayerData.BestScore ? GameData.KillCount : PlayerData.BestScore;
            PlayerData.TotalScore += GameData.KillCount;
            PlayerData.TotalPlayTime += DateTime.Now - StartTime;
            PlayerData.LastPlayDate = DateTime.Now;
            PlayerData.Save();

            Application.CaptureScreenshot("screenshot.png");

            PanelManager.Instance.HideAll();
            PanelManager.Instance.ShowPanel("Result", null);

            Analytics.CustomEvent("GameOver", new System.Collections.Generic.Dictionary<string, object>()
            {
                { "Score", GameData.KillCount },
                { "Skin", PlayerData.Skin.Name },
                { "Level", PlayerData.Skin.Level }
            });

            FadeMusic(MenuTheme, 1.5f);
        }
    }

    private void OnKillCountChanged()
    {
        // Lerp clamps its factor, so difficulty rises linearly from 0 to 1 over the first 100
        // kills: 40 kills gives 0.4.
        GameData.Difficulty = Mathf.Lerp(0, 1, GameData.KillCount / 100f);
    }

    private void FadeMusic(AudioClip clip, float duration)
    {
        // Fades the volume to 0 over half the duration and back up over the other half, as two
        // yoyo loops. The new clip starts once, when the first loop ends at silence. For example,
        // 1.5 gives 0.75 s down and 0.75 s up.
        bool played = false;
        DOTween.To(() => SoundManager.Instance.MusicVolume, (float vol) => SoundManager.Instance.MusicVolume = vol, 0f, duration / 2).SetLoops(2, LoopType.Yoyo).OnStepComplete(() => { if (!played) SoundManager.Instance.PlayMusic(clip); played = true; });
    }
}
