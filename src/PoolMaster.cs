/*
 * Keeps pooled copies of the prefabs found at Resources path "<pool>/<name>". Spawning reuses an
 * inactive copy of that name, or makes a new one, then places and activates it; despawning only
 * deactivates. Copies destroyed with their scene are forgotten.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PoolMaster
{
    static Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();

    public static void Spawn(string pool, string name, Vector3 position)
    {
        Spawn(pool, name, position, Quaternion.identity);
    }

    public static void Spawn(string pool, string name, Vector3 position, Quaternion rotation)
    {
        GameObject item = Get(pool, name);
        // Placed before activation, since OnEnable reads the position.
        item.transform.position = position;
        item.transform.rotation = rotation;
        item.SetActive(true);
    }

    public static GameObject SpawnReference(string pool, string name)
    {
        GameObject item = Get(pool, name);
        item.SetActive(true);
        return item;
    }

    public static void Despawn(GameObject item)
    {
        item.SetActive(false);
    }

    public static void Despawn(string pool)
    {
        foreach (GameObject item in Items(pool))
        {
            item.SetActive(false);
        }
    }

    static List<GameObject> Items(string pool)
    {
        List<GameObject> items;
        if (!pools.TryGetValue(pool, out items))
        {
            items = new List<GameObject>();
            pools.Add(pool, items);
        }
        items.RemoveAll(item => !item);
        return items;
    }

    static GameObject Get(string pool, string name)
    {
        List<GameObject> items = Items(pool);
        GameObject item = items.Find(i => !i.activeSelf && i.name == name);
        if (item == null)
        {
            // Prefabs are registered inactive, so the copy stays inactive until it is placed.
            item = Object.Instantiate(Resources.Load<GameObject>(pool + "/" + name));
            item.name = name;
            items.Add(item);
        }
        return item;
    }
}
