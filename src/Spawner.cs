/*
 * Keeps items spawning during play. While GameData.EnemyCount is below a limit and an interval has
 * passed, it places a pooled item at a random clear spot. Each spawn shortens the interval and
 * raises the limit by difficulty. Every 25 kills, another item name joins the bag that spawns draw
 * from.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    private int spawnCountLimit;
    private float spawnTime;
    private float lastSpawnTime;

    private Vector3 spawnAreaMin;
    private Vector3 spawnAreaMax;

    public int spawnCountMin = 2;
    public int spawnCountMax = 8;
    public int spawnKillTrigger = 25;

    public float spawnTimeMin = 0.25f;
    public float spawnTimeMax = 0.75f;

    public List<GameObject> Items = new List<GameObject>();

    WeightedBag<string> bag = new WeightedBag<string>();
    private Vector3 margin = new Vector3(1f, 1f);

    public void OnEnable()
    {
        GameData.KillCountChanged += OnKillCountChanged;
    }

    public void OnDisable()
    {
        GameData.KillCountChanged -= OnKillCountChanged;
    }

    public void Initialize()
    {
        DespawnAll();
        bag.Clear();

        spawnCountLimit = spawnCountMin;
        spawnTime = spawnTimeMax;
        lastSpawnTime = Time.time;

        FillBag();
    }

    private void FillBag()
    {
        if (GameData.KillCount % spawnKillTrigger == 0)
        {
            // For example, 50 kills gives index 2; with fewer items the index wraps around
            // Items.Count.
            int index = GameData.KillCount / spawnKillTrigger;
            index %= Items.Count;
            bag.Add(Items[index].name, 1);
        }
    }

    void Update()
    {
        if (GameData.State == GameState.Play)
        {
            if (GameData.EnemyCount < spawnCountLimit)
            {
                if (Time.time >= lastSpawnTime + spawnTime)
                {
                    Spawn();
                }
            }
            else
            {
                // At the limit the timer keeps resetting, so once the count drops the full
                // interval passes before the next spawn.
                lastSpawnTime = Time.time;
            }
        }
    }

    private void Spawn()
    {
        Vector3 point = GetRandomInSpawnArea();

        // A point within 1 unit of any collider, or closer than 3 units to the hero, is discarded,
        // and Update tries again next frame.
        if (Physics2D.OverlapCircle(point, 1f) == false && Vector3.Distance(point, GameData.Hero.transform.position) >= 3f)
        {
            Spawn(point);
        }
    }

    public void Spawn(Vector3 point)
    {
        PoolMaster.Spawn("Items", bag.Next(), point);
        PoolMaster.Spawn("FX", "Cloud2", point);

        GameData.EnemyCount++;
        lastSpawnTime = Time.time;

        // Update
        spawnTime = Mathf.Lerp(spawnTimeMax, spawnTimeMin, GameData.Difficulty);
        // For example, difficulty 0.5 gives a 0.5 s interval and a limit of 5; at 0.25 the limit
        // truncates from 3.5 to 3.
        spawnCountLimit = (int)Mathf.Lerp(spawnCountMin, spawnCountMax, GameData.Difficulty);
    }

    public void DespawnAll()
    {
        PoolMaster.Despawn("Items");
    }

    private void OnKillCountChanged()
    {
        FillBag();
    }

    Vector3 GetRandomInSpawnArea()
    {
        spawnAreaMin = GlobalData.PlaygroundMinLimit + margin;
        spawnAreaMax = GlobalData.PlaygroundMaxLimit - margin;
        // The spawn area sits one more unit inside the playground, with z left at 0.
        return new Vector3(Random.Range(spawnAreaMin.x, spawnAreaMax.x), Random.Range(spawnAreaMin.y, spawnAreaMax.y));
    }
}
