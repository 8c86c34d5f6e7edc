/*
 * Keeps a count for each item and draws items at random with odds proportional to their counts.
 * The total is recomputed after every Add or Remove, so Next can pick in a single pass over the
 * items.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WeightedBag<T> 
{
    private Dictionary<T, int> data = new Dictionary<T, int>();
    private int sum;

    public WeightedBag() { }

    public void Add(T item, int weight)
    {
        if (data.ContainsKey(item))
        {
            data[item] += weight;
        }
        else
        {
            data.Add(item, weight);
        }
        sum = data.Sum(x => x.Value);
    }

    public void Remove(T item, int weight)
    {
        if (data.ContainsKey(item))
        {
            data[item] -= weight;
            if (data[item] <= 0)
            {
                data.Remove(item);
            }
            sum = data.Sum(x => x.Value);
        }
    }

    public T Next()
    {
        int draw = UnityEngine.Random.Range(0, sum);
        int runningTotal = 0;
        foreach (var pair in data)
        {
            runningTotal += pair.Value;
            // With counts A=2 and B=3, a draw of 3 fails at A's running total of 2 and succeeds at
            // B's total of 5. An empty bag skips the loop and returns default.
            if (draw < runningTotal)
            {
                return pair.Key;
            }
        }
        return default(T);
    }

    public void Clear()
    {
        data.Clear();
        sum = 0;
    }
}
