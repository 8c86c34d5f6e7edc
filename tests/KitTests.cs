/*
 * Tests the UI kit against a headless engine harness. Each test calls World.Start first, builds
 * GameObjects under a Canvas and advances time with World.Run or a single EngineHost.Step. It then
 * checks object state, the World log and the managers' events. Panel builds the objects
 * PanelManager drives: each panel has a pair of DOTweenAnimation entries with the ids Show and
 * Hide. The panel tests call PanelManager.Instance.Initialize only after their panels exist.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class KitTests
{
    /// <summary>
    /// Appends one letter per panel lifecycle message: lowercase when a transition starts,
    /// uppercase when it ends. A full show followed by a full hide leaves "oOcC".
    /// </summary>
    public class Rec : MonoBehaviour
    {
        public string s = "";
        void OnOpening() { s += "o"; }
        void OnOpened() { s += "O"; }
        void OnClosing() { s += "c"; }
        void OnClosed() { s += "C"; }
    }

    /// <summary>
    /// Parents with worldPositionStays false so the new object's local values are kept as created.
    /// A null parent leaves it at the scene root, and t, when given, is added as an extra
    /// component.
    /// </summary>
    static Transform Ui(string n, Transform p = null, Type t = null)
    {
        var g = new GameObject(n, typeof(RectTransform));
        g.transform.SetParent(p, false);
        if (t != null) g.AddComponent(t);
        return g.transform;
    }

    /// <summary>
    /// The Show tween ends at 1 and the Hide tween at 0, each lasting 0.3 s. A World.Run of 0.5 s
    /// or more therefore covers a whole transition.
    /// </summary>
    static Transform Panel(string n, Transform c)
    {
        var p = Ui(n, c);
        foreach (var id in new[] { "Show", "Hide" })
        {
            var a = p.gameObject.AddComponent<DOTweenAnimation>();
            a.id = id;
            a.endValueFloat = id == "Show" ? 1 : 0;
            a.duration = 0.3f;
        }
        return p;
    }

    static Transform Canvas() { return Ui("Canvas", null, typeof(Canvas)); }

    [Fact] // Panels shown and hidden through tweens, messages, callbacks, events and buttons
    public void PanelsShowAndHide()
    {
        World.Start();
        var c = Canvas();
        var a = Panel("A", c);
        var b = Panel("B", c);
        var r = a.gameObject.AddComponent<Rec>();
        var pm = PanelManager.Instance;
        // Initialize runs after both panels exist, and the next assert shows that it leaves panel
        // A inactive.
        pm.Initialize();
        Assert.False(a.gameObject.activeSelf);
        string ev = "";
        // The same handler goes on both ShowCompleted and HideCompleted, so ev records the name of
        // each panel whose transition finished, in order.
        Action<RectTransform> e = p => ev += p.name;
        pm.ShowCompleted += e;
        pm.HideCompleted += e;
        var show = Ui("S", null, typeof(uGUIShowPanel)).GetComponent<uGUIShowPanel>();
        show.panel = (RectTransform)a;
        // The pointer handlers are called directly with null event data, with no input module
        // involved.
        show.OnPointerClick(null);
        World.Run(0.5f);
        Assert.Equal("oO", r.s);
        Assert.Equal(Vector3.one, a.localScale);
        var hide = Ui("H", null, typeof(uGUIHidePanel)).GetComponent<uGUIHidePanel>();
        hide.panel = (RectTransform)a;
        hide.OnPointerClick(null);
        World.Run(0.5f);
        Assert.Equal("oOcC", r.s);
        Assert.False(a.gameObject.activeSelf);
        // ShowAll and HideAll each finish A and then B, adding "AB" twice after the "AA" from the
        // single show and hide of A.
        pm.ShowAll();
        World.Run(0.5f);
        Assert.True(pm.GetPanel("B").gameObject.activeSelf);
        pm.HideAll();
        World.Run(0.5f);
        // B is already hidden here, and neither its name nor "!" reaches ev before the assert,
        // which expects exactly "AAABAB".
        pm.HidePanel("B", () => ev += "!");
        pm.ShowCompleted -= e;
        pm.HideCompleted -= e;
        Assert.Equal("AAABAB", ev);
        Assert.False(b.gameObject.activeSelf);
    }

    [Fact] // While a panel's tween runs, a second show and a hide are ignored
    public void PanelTweenBlocks()
    {
        World.Start();
        var a = Panel("A", Canvas());
        PanelManager.Instance.Initialize();
        int n = 0;
        // The first ShowPanel starts a 0.3 s tween. The second call arrives while that tween runs,
        // so its callback never adds to n.
        PanelManager.Instance.ShowPanel("A", () => n++);
        PanelManager.Instance.ShowPanel("A", () => n++);
        // One step lets the first show get under way, so the HidePanel below also lands mid-tween.
        // Its n += 10 would make n 11 if it ran; n stays 1 and A stays active.
        EngineHost.Step();
        PanelManager.Instance.HidePanel("A", () => n += 10);
        World.Run(1);
        Assert.Equal(1, n);
        Assert.True(a.gameObject.activeSelf);
    }

    [Fact] // Press feedback, click sound and click event
    public void ButtonsGiveFeedbackAndClick()
    {
        World.Start();
        var b = new GameObject("B").AddComponent<uGUIClickButton>();
        b.OnClick = new UnityEngine.Events.UnityEvent();
        int n = 0;
        b.OnClick.AddListener(() => n++);
        b.OnPointerDown(null);
        World.Run(0.5f);
        // The pointer-down press scales the button to 1.05, compared here to 3 decimal places.
        Assert.Equal(1.05f, b.transform.localScale.x, 3);
        b.OnPointerUp(null);
        b.OnPointerClick(null);
        World.Run(0.5f);
        Assert.Equal(Vector3.one, b.transform.localScale);
        // The click plays the "Button" fx, which is seen through the log line, and fires OnClick
        // once.
        Assert.True(World.Logged("Audio Fx: Button"));
        Assert.Equal(1, n);
    }

    [Fact] // A uGUILoadPage click loads its page's scene
    public void LoadPageLoadsScene()
    {
        World.Start();
        var p = new GameObject("P").AddComponent<uGUILoadPage>();
        p.page = "Store";
        p.OnPointerClick(null);
        // One step lets the requested scene load take effect before the active scene's name is
        // read.
        EngineHost.Step();
        Assert.Equal("Store", SceneManager.GetActiveScene().name);
    }

    [Fact] // Channels with volume events and mute; the sound button toggles mutes and sprite
    public void SoundChannelsAndMuteButton()
    {
        World.Start();
        var s = SoundManager.Instance;
        // All three channels start unmuted, so the plays below are not muted and the sound button
        // starts from its enabled sprite.
        s.MusicMute = s.SoundMute = s.FxMute = false;
        int n = 0;
        Action f = () => n++;
        s.MusicVolumeChanged += f;
        s.SoundVolumeChanged += f;
        s.PlayMusic(AudioClip.Create("M", 1, 1, 1, false), 0.5f);
        s.PlaySound("Sounds/Fx/HeroHit1", 0.4f);
        s.MusicVolumeChanged -= f;
        s.SoundVolumeChanged -= f;
        // Together the two handlers count 2 across one PlayMusic and one PlaySound call, and they
        // are removed before the count is checked.
        Assert.Equal(2, n);
        Assert.True(World.Logged("Audio Music: M (volume 0.5, pitch 1)"));
        // The expected text stops after the volume, leaving the sound's pitch unchecked.
        Assert.True(World.Logged("Audio Sound: HeroHit1 (volume 0.4"));
        var b = new GameObject("B", typeof(Image)).AddComponent<uGUISoundButton>();
        b.enableSprite = new Sprite();
        b.disableSprite = new Sprite();
        // A step lets the button pick its sprite: the enabled one while nothing is muted.
        EngineHost.Step();
        Assert.Same(b.enableSprite, b.graphic.sprite);
        // One click mutes music, sound and fx together and swaps to the disabled sprite. The
        // second click clears all three mutes.
        b.OnPointerClick(null);
        Assert.True(s.MusicMute && s.SoundMute && s.FxMute);
        Assert.Same(b.disableSprite, b.graphic.sprite);
        b.OnPointerClick(null);
        Assert.False(s.MusicMute || s.SoundMute || s.FxMute);
    }

    [Fact] // The pitched fx plays at its pitch, a button click at 1
    public void FxPlaysAtItsPitch()
    {
        World.Start();
        SoundManager.Instance.FxMute = false;
        SoundManager.Instance.PlayFx("Sounds/Fx/HeroAttack1", 0.5f, 1.3f);
        Assert.True(World.Logged("HeroAttack1 (volume 0.5, pitch 1.3"));
        // A pointer-up on a bare BaseButton plays the "Button" fx at volume 0.5 and pitch 1,
        // independent of the 1.3 pitch used just before.
        new GameObject("B").AddComponent<BaseButton>().OnPointerUp(null);
        Assert.True(World.Logged("Button (volume 0.5, pitch 1)"));
    }

    [Fact] // Resume restarts only what was paused while playing
    public void ResumeOnlyWhatWasPaused()
    {
        World.Start();
        var s = SoundManager.Instance;
        // Trace of the log count: PlayMusic logs once and the first Resume restarts the paused
        // clip, logging a second time. Stop clears the paused state, so the Resume after it logs
        // nothing. The Pause that follows hits a stopped clip, so the last Resume logs nothing
        // either, giving 2.
        s.PlayMusic(AudioClip.Create("R", 1, 1, 1, false));
        s.PauseMusic();
        s.ResumeMusic();
        s.PauseMusic();
        s.StopMusic();
        s.ResumeMusic();
        s.PauseMusic();
        s.ResumeMusic();
        Assert.Equal(2, World.Log.Count(l => l.Contains("Audio Music: R")));
    }

    [Fact] // Labels and language buttons follow TextManager; DataManager answers ids
    public void TextsFollowLanguage()
    {
        World.Start();
        var tm = TextManager.Instance;
        tm.Load("en");
        var l = new GameObject("L", typeof(Text)).AddComponent<uGUILocalize>();
        l.key = "Play";
        var b = new GameObject("B", typeof(Image)).AddComponent<uGUILanguageButton>();
        b.language = "en";
        b.highlightedSprite = new Sprite();
        // After a step the language button shows its highlighted sprite, since "en" is the current
        // language.
        EngineHost.Step();
        var img = b.GetComponent<Image>();
        Assert.Same(b.highlightedSprite, img.sprite);
        // Loading "fr" relabels the label to "Jouer" and takes the highlight off the "en" button
        // (its sprite becomes null).
        tm.Load("fr");
        Assert.Equal("Jouer", l.GetComponent<Text>().text);
        Assert.Null(img.sprite);
        // Clicking the "en" button loads its language, restoring "Play" and the highlight.
        b.OnPointerClick(null);
        Assert.Equal("Play", l.GetComponent<Text>().text);
        Assert.Same(b.highlightedSprite, img.sprite);
        DataManager.Load("fr");
        DataManager.Load("en");
        // DataManager loads by language separately from TextManager. After "fr" then "en", the id
        // "Store" answers "Store".
        Assert.Equal("Store", DataManager.Get("Store"));
    }

    [Fact] // Whitespace, missing id, missing file, loading from a file path
    public void TextEdgeCases()
    {
        World.Start();
        var tm = TextManager.Instance;
        // The credits text keeps its line break, so the loaded text keeps its inner whitespace.
        string cr = "Made with love.\nThanks for playing!";
        tm.Load("fr");
        tm.Load("en");
        Assert.Equal(cr, tm.GetText("Credits"));
        DataManager.Load("en");
        Assert.Equal(cr, DataManager.Get("Credits"));
        // Both lookups fall back to "Data not found." for an unknown id.
        Assert.Equal("Data not found.", tm.GetText("No"));
        Assert.Equal("Data not found.", DataManager.Get("No"));
        string file = Path.Combine(Application.persistentDataPath, "de.xml");
        // The file holds an XML comment and a value with a space on each side. GetText below
        // returns "Spielen" trimmed, and the comment is skipped.
        File.WriteAllText(file, "<Texts><!-- de --><Text id=\"Play\"> Spielen </Text></Texts>");
        // LoadFile takes a full path. CurrentLanguage then reads "de", the file's name without its
        // extension.
        tm.LoadFile(file);
        Assert.Equal("de", tm.CurrentLanguage);
        Assert.Equal("Spielen", tm.GetText("Play"));
        // Copying the file into Resources/Texts under the test output folder lets DataManager.Load
        // find "de" by name.
        File.Copy(file, Path.Combine(AppContext.BaseDirectory, "Resources", "Texts", "de.xml"), true);
        DataManager.Load("de");
        Assert.Equal("Spielen", DataManager.Get("Play"));
        int n = 0;
        Action f = () => n++;
        tm.LanguageChanged += f;
        DataManager.DataChanged += f;
        // Loading the unknown language "xx" still raises LanguageChanged and DataChanged once
        // each, which is where n = 2 comes from. It also clears the current language and data.
        tm.Load("xx");
        DataManager.Load("xx");
        tm.LanguageChanged -= f;
        DataManager.DataChanged -= f;
        Assert.Equal(2, n);
        Assert.Equal("", tm.CurrentLanguage);
        Assert.Null(DataManager.Current);
        Assert.Equal("Data not found.", tm.GetText("Play"));
    }

    [Fact] // Achievements load with icons, ordered, a double unlock counted once
    public void AchievementsLoadOrderAndCount()
    {
        World.Start();
        // LockAll first, so UnlockedCount starts from zero whatever earlier tests unlocked.
        AchievementManager.LockAll();
        var xml = XDocument.Parse(Resources.Load<TextAsset>("Texts/Achievements").text);
        // One achievement per element of the Texts/Achievements XML.
        Assert.Equal(xml.Root.Elements().Count(), AchievementManager.Count);
        var orders = AchievementManager.AchievementsOrdered.Select(a => a.Order).ToList();
        // AchievementsOrdered must be sorted ascending by Order.
        Assert.Equal(orders.OrderBy(o => o), orders);
        Assert.All(AchievementManager.AchievementsOrdered, a => Assert.NotNull(a.Icon));
        // Unlocking id 2 twice counts once: UnlockedCount is 1, not 2.
        AchievementManager.Unlock(2);
        AchievementManager.Unlock(2);
        Assert.Equal(1, AchievementManager.UnlockedCount);
        Assert.False(AchievementManager.Get(2).IsLocked);
        AchievementManager.LockAll();
        Assert.Equal(0, AchievementManager.UnlockedCount);
        Assert.True(AchievementManager.Get(2).IsLocked);
    }

    [Fact] // Two achievements counted and announced in turn as the panel closes
    public void AchievementPanelAnnouncesInTurn()
    {
        World.Start();
        AchievementManager.LockAll();
        var p = Panel("Achievement", Canvas());
        // The Image, Title and Description children exist before AchievementPanel is added to the
        // panel.
        Ui("Image", p, typeof(Image));
        var t = Ui("Title", p, typeof(Text)).GetComponent<Text>();
        Ui("Description", p, typeof(Text));
        var ap = p.gameObject.AddComponent<AchievementPanel>();
        PanelManager.Instance.Initialize();
        // Both calls unlock at once, giving a count of 2, but only the first achievement's name
        // shows after a second of running.
        ap.Show(1);
        ap.Show(2);
        Assert.Equal(2, AchievementManager.UnlockedCount);
        World.Run(1);
        Assert.Equal(AchievementManager.Get(1).Name, t.text);
        // Hiding the panel lets the queued second achievement take its place, so Title then shows
        // achievement 2's name.
        PanelManager.Instance.HidePanel("Achievement");
        World.Run(1);
        Assert.Equal(AchievementManager.Get(2).Name, t.text);
    }

    [Fact] // An effect played at a position, its instance reused
    public void EffectPlaysAndIsReused()
    {
        World.Start();
        var spark = new GameObject("Spark");
        // The prefab is registered while inactive and reactivated afterwards.
        spark.SetActive(false);
        spark.AddComponent<ParticleSystem>();
        EngineHost.RegisterPrefab("FX/Spark", spark);
        spark.SetActive(true);
        EffectManager.Instance.PlayEffect("FX/Spark", new Vector3(1, 2, 0));
        // The second play reuses the one clone: Single finds exactly one "Spark(Clone)" root,
        // moved to the latest position and playing.
        EffectManager.Instance.PlayEffect("FX/Spark", new Vector3(3, 0, 0));
        var ps = EngineHost.Roots.Single(g => g.name == "Spark(Clone)").GetComponent<ParticleSystem>();
        Assert.Equal(new Vector3(3, 0, 0), ps.transform.position);
        Assert.True(ps.gameObject.activeInHierarchy && ps.isPlaying);
    }

    [Fact] // Follow, camera, UV scroll, group fade and strip
    public void MotionFollowsScrollsAndFades()
    {
        World.Start();
        var t = new GameObject("T").transform;
        var f = new GameObject("F").AddComponent<SmoothFollow>();
        var g = new GameObject("G").AddComponent<SmoothFollow>();
        f.target = g.target = t;
        f.followEnabled = f.followXEnabled = f.followYEnabled = true;
        // g follows only x, smoothed over 0.2 s. f follows x and y with no smoothing.
        g.followEnabled = g.followXEnabled = g.smoothFollowEnabled = true;
        g.smoothFollowTime = 0.2f;
        var c = new GameObject("C").AddComponent<SmoothCamera>();
        c.target = t;
        c.followEnabled = c.lookAtEnabled = true;
        // The offset is applied in the target's rotated frame. A 90 degree turn about z maps
        // (0,-10,-10) to (10,0,-10), so a target at (4,2,0) puts the camera at (14,2,-10).
        c.followOffset = new Vector3(0, -10, -10);
        var uv = new GameObject("U", typeof(SpriteRenderer)).AddComponent<UVMove>();
        uv.speed = new Vector2(1, 0);
        var cg = new GameObject("CG", typeof(CanvasGroup)).AddComponent<GroupFadeIn>().GetComponent<CanvasGroup>();
        // GroupFadeIn sets the group's alpha to 0 as soon as it is added, and it reaches 1 after
        // the run below.
        Assert.Equal(0, cg.alpha);
        var p = Panel("P", Canvas());
        var s = Ui("S", p, typeof(Strip));
        PanelManager.Instance.Initialize();
        EngineHost.Step();
        t.position = new Vector3(4, 2, 0);
        t.rotation = Quaternion.Euler(0, 0, 90);
        PanelManager.Instance.ShowPanel("P");
        // Showing the panel first collapses its Strip child's y scale to 0. It is back at 1 after
        // the run.
        Assert.Equal(0, s.localScale.y);
        EngineHost.Step();
        // After one step f sits exactly on the target. g has moved only part of the way in x, and
        // y stays 0 since y following is off.
        Assert.Equal(t.position, f.transform.position);
        Assert.InRange(g.transform.position.x, 0.01f, 3.9f);
        Assert.Equal(0, g.transform.position.y);
        World.Run(2);
        Assert.Equal(4, g.transform.position.x, 2);
        Assert.Equal(new Vector3(14, 2, -10), c.transform.position);
        Assert.Equal((t.position - c.transform.position).normalized, c.transform.rotation * Vector3.forward);
        // With a speed of 1 along x, about 2 s of running pushes the texture offset past 1.5.
        Assert.True(uv.GetComponent<SpriteRenderer>().material.mainTextureOffset.x > 1.5f);
        Assert.Equal(1, cg.alpha);
        Assert.Equal(1, s.localScale.y);
    }

    [Fact] // Bag odds, empty bag, shuffle rounds, FindInHierarchy
    public void BagsAndFindInHierarchy()
    {
        World.Start();
        var w = new WeightedBag<string>();
        Assert.Null(w.Next());
        w.Add("a", 1);
        w.Add("b", 3);
        // Weights 1 and 3 give b three chances in four: about 3000 of 4000 draws, with plus or
        // minus 200 allowed.
        int b = Enumerable.Range(0, 4000).Count(i => w.Next() == "b");
        Assert.InRange(b, 2800, 3200);
        var s = new ShuffleBag<int>();
        for (int i = 0; i < 5; i++) s.Add(i);
        // Each run of five draws is a permutation of all five items, round after round.
        for (int round = 0; round < 3; round++)
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Enumerable.Range(0, 5).Select(i => s.Next()).OrderBy(x => x));
        var root = Ui("R");
        // D sits three levels down (R/A/B/D) and is still found by FindInHierarchy. An unknown
        // name returns null.
        var deep = Ui("D", Ui("B", Ui("A", root)));
        Ui("C", root);
        Assert.Same(deep, root.FindInHierarchy("D"));
        Assert.Null(root.FindInHierarchy("X"));
    }
}
