// The game's scenes and prefabs, built in code as the engine would load them from its files: only the
// objects, names and components the scripts look up, and the buttons that call their public methods.
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Read each time a Mode scene is built, so it has to be set before the first Mode loads.
    /// </summary>
    public static bool WithAI;

    /// <summary>
    /// Enemy prefabs made once in Register and handed to the Spawner of every Mode scene.
    /// </summary>
    static GameObject melee, laser, bomber;

    public static void Register()
    {
        EngineHost.RegisterScene("Loader", Loader);
        // Mode1 to Mode4 all build the same objects.
        for (int i = 1; i <= 4; i++)
        {
            EngineHost.RegisterScene("Mode" + i, Mode);
        }
        EngineHost.RegisterScene("Store", Store);

        // The project's collision matrix: enemies and their projectiles don't touch each other.
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Enemy"));
        // Items are registered under "Items/" plus their name, the same path PoolMaster loads as
        // pool + "/" + name.
        melee = Item("Melee", false, typeof(MeleeEnemy));
        laser = Item("Laser", false, typeof(RangeEnemy));
        // The projectile is a pooled trigger prefab of its own, stored on the enemy and despawned
        // 0.5 s after each activation by DespawnAfter.
        laser.GetComponent<RangeEnemy>().projectile = Item("LaserProjectile", true, typeof(LaserProjectile), typeof(DespawnAfter));
        // The beam reaches forward along its facing.
        CircleCollider2D beam = laser.GetComponent<RangeEnemy>().projectile.GetComponent<CircleCollider2D>();
        // With its centre 2 units ahead and a radius of 1.5, the beam covers 0.5 to 3.5 units
        // along the projectile's local x.
        beam.offset = new Vector2(2f, 0f);
        beam.radius = 1.5f;
        bomber = Item("Bomber", false, typeof(RangeEnemy));
        bomber.GetComponent<RangeEnemy>().projectile = Item("AreaProjectile", true, typeof(AreaProjectile), typeof(DespawnAfter));

        // Effects are inactive prefabs under "FX/"; PoolMaster hands a copy out again only once it
        // is inactive.
        foreach (string name in new[] { "Cloud", "Cloud2", "Slash", "RainbowBlood", "Blood" })
        {
            GameObject fx = new GameObject(name);
            fx.SetActive(false);
            ParticleSystem ps = fx.AddComponent<ParticleSystem>();
            ps.disableOnStop = true;
            ps.duration = 0.5f;
            EngineHost.RegisterPrefab("FX/" + name, fx);
        }
    }

    /// <summary>
    /// Every item sits on the Enemy layer, so the ignored collision also keeps enemies off their
    /// own projectiles; a projectile must list DespawnAfter among its components, since its time is
    /// set after they are added.
    /// </summary>
    static GameObject Item(string name, bool projectile, params Type[] components)
    {
        GameObject go = new GameObject(name);
        // Inactive from the start, so the prefab itself never runs; its pooled copies do once
        // PoolMaster activates them.
        go.SetActive(false);
        go.layer = LayerMask.NameToLayer("Enemy");
        CircleCollider2D collider = go.AddComponent<CircleCollider2D>();
        collider.radius = 0.5f;
        collider.isTrigger = projectile;
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        if (projectile)
        {
            go.GetComponent<DespawnAfter>().time = 0.5f;
        }
        EngineHost.RegisterPrefab("Items/" + name, go);
        return go;
    }

    /// <summary>
    /// The Loader scene: one canvas with a Load panel holding an empty Text, and the Loader object.
    /// </summary>
    static void Loader()
    {
        Transform canvas = Canvas();
        Ui("Text", Panel("Load", canvas), "");
        new GameObject("Loader").AddComponent<Loader>();
    }

    /// <summary>
    /// The names given here are the paths that click and drag take, for example "click
    /// Canvas/Start/Play" or "click Canvas/HUD/Pause".
    /// </summary>
    static void Mode()
    {
        GameObject cam = new GameObject("Main Camera");
        // The MainCamera tag is what Camera.main looks for, which Look needs before it prints tap
        // points.
        cam.tag = "MainCamera";
        // Ten units back from the origin, looking along +z toward the hero.
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>().orthographic = true;
        cam.AddComponent<CameraSize>();

        GameObject hero = new GameObject("Hero");
        hero.tag = "Player";
        hero.layer = LayerMask.NameToLayer("Hero");
        hero.AddComponent<CircleCollider2D>().radius = 0.5f;
        hero.AddComponent<SpriteRenderer>();
        hero.AddComponent<Animator>();
        hero.AddComponent<Hero>();
        if (WithAI)
        {
            hero.AddComponent<AI>();
        }

        // The Spawner's list is filled in the order melee, laser, bomber.
        new GameObject("Spawner").AddComponent<Spawner>().Items.AddRange(new[] { melee, laser, bomber });

        Game game = new GameObject("Game").AddComponent<Game>();
        // 44100 samples at 44100 Hz make each clip one second long, in two channels.
        game.MenuTheme = AudioClip.Create("MenuTheme", 44100, 2, 44100, false);
        game.GameTheme = AudioClip.Create("GameTheme", 44100, 2, 44100, false);

        Transform canvas = Canvas();

        StartPanel start = Panel("Start", canvas).gameObject.AddComponent<StartPanel>();
        Button("Play", start.transform, start.Play);
        Button("Store", start.transform, start.ShowStore);

        Transform hud = Panel("HUD", canvas);
        hud.gameObject.AddComponent<HUDPanel>();
        Ui("Count", hud, "0");
        Button("Pause", hud, game.Pause);
        Button("Resume", hud, game.Resume);

        ResultPanel result = Panel("Result", canvas).gameObject.AddComponent<ResultPanel>();
        Transform r = result.transform;
        Ui("Best", r, "");
        Ui("Score", r, "");
        Ui("Reward", r, "");
        Button("Play", r, result.Play);
        Button("Share", r, result.Share);
        Button("Store", r, result.ShowStore);
        // Each reward strip has a Button child, and the gift strip also has a Timer holding a
        // Text.
        GiftStrip gift = Ui("GiftStrip", r).AddComponent<GiftStrip>();
        gift.gameObject.AddComponent<Strip>();
        Button("Button", gift.transform, gift.GetGift);
        Ui("Text", Ui("Timer", gift.transform).transform, "");
        AdsStrip ads = Ui("AdsStrip", r).AddComponent<AdsStrip>();
        ads.gameObject.AddComponent<Strip>();
        Button("Button", ads.transform, ads.ShowRewardedAd);
    }

    static void Store()
    {
        // The Store scene has no camera or hero: only the Store object and one canvas with three
        // panels.
        Store store = new GameObject("Store").AddComponent<Store>();
        Transform canvas = Canvas();

        StorePanel panel = Panel("Store", canvas).gameObject.AddComponent<StorePanel>();
        Transform skins = Ui("Skins", panel.transform).transform;
        Ui("Name", skins, "");
        Ui("Level", skins, "");
        Ui("Price", Button("Upgrade", skins, panel.Upgrade).transform, "");
        Transform play = Button("Play", skins, panel.PlayOrBuy).transform;
        Ui("Icon", play);
        Ui("Price", play, "");
        Transform content = Scroll(skins);
        // One SkinPanel per skin, named Skin1 upward; Content holds nothing else, so sibling index
        // i is skin i in PlayerData.Skins.
        for (int i = 0; i < PlayerData.Skins.Count; i++)
        {
            Ui("Skin" + (i + 1), content).AddComponent<SkinPanel>();
        }
        Button("Credits", panel.transform, store.ShowCredits);
        Button("IAP", panel.transform, store.ShowIAP);

        Transform credits = Panel("Credits", canvas);
        Ui("Text", credits, "Credits");
        Button("Back", credits, store.ShowStore);

        Transform iap = Panel("IAP", canvas);
        IAPPanel iapPanel = iap.gameObject.AddComponent<IAPPanel>();
        iap.gameObject.AddComponent<Purchaser>();
        Ui("Loading", Ui("Strip2", iap).transform, "Loading...");
        Transform products = Ui("Products", iap).transform;
        Ui("Title", products, "");
        Ui("Description", products, "");
        Ui("Text", Button("Purchase", products, iapPanel.Purchase).transform, "");
        content = Scroll(iap);
        // Product1 upward, one per product name, as plain objects with no script.
        for (int i = 0; i < Purchaser.ProductNames.Count; i++)
        {
            Ui("Product" + (i + 1), content);
        }
        Button("Back", iap, store.ShowStore);
    }

    static Transform Canvas()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.AddComponent<Canvas>();
        return canvas.transform;
    }

    // A panel shown by scaling it up from 0 and hidden by scaling it back down.
    static Transform Panel(string name, Transform canvas)
    {
        // Each panel carries two DOTweenAnimation components, told apart by the ids "Show" and
        // "Hide".
        GameObject panel = Ui(name, canvas);
        Tween(panel, "Show", 1f);
        Tween(panel, "Hide", 0f);
        return panel.transform;
    }

    static void Tween(GameObject panel, string id, float scale)
    {
        DOTweenAnimation animation = panel.AddComponent<DOTweenAnimation>();
        animation.id = id;
        animation.animationType = DOTweenAnimationType.Scale;
        animation.endValueFloat = scale;
        animation.duration = 0.3f;
    }

    static GameObject Ui(string name, Transform parent, string text = null)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // false keeps the local position, rotation and scale rather than the world ones.
        go.transform.SetParent(parent, false);
        // Null adds no Text at all, while "" adds an empty one, which Look prints as "" after the
        // name.
        if (text != null)
        {
            go.AddComponent<Text>().text = text;
        }
        return go;
    }

    static GameObject Button(string name, Transform parent, UnityAction action)
    {
        GameObject go = Ui(name, parent);
        uGUIClickButton button = go.AddComponent<uGUIClickButton>();
        // A fresh event whose only listener is the given method.
        button.OnClick = new UnityEvent();
        button.OnClick.AddListener(action);
        return go;
    }

    // A horizontal scroll snapping to its items; returns the content that holds them.
    static Transform Scroll(Transform parent)
    {
        // The Scroll object takes the ScrollRect, and its child Content is what gets returned;
        // being horizontal, a drag command sets its horizontalNormalizedPosition.
        GameObject go = Ui("Scroll", parent);
        ScrollRect scroll = go.AddComponent<ScrollRect>();
        scroll.horizontal = true;
        scroll.content = (RectTransform)Ui("Content", go.transform).transform;
        go.AddComponent<SnapScrollRect>();
        return scroll.content;
    }
}

// Stands in for the animation event that, at the end of a projectile's clip, calls its Despawn().
public class DespawnAfter : MonoBehaviour
{
    public float time;
    /// <summary>
    /// Reset on every OnEnable, so a reused pooled copy counts its time from its newest activation.
    /// </summary>
    float start;

    void OnEnable()
    {
        start = Time.time;
    }

    void Update()
    {
        // Once due, the message goes out on every frame until the object stops updating.
        if (Time.time >= start + time)
        {
            SendMessage("Despawn");
        }
    }
}
