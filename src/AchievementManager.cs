/*
 * Loads achievement definitions once from an XML text asset in Resources into a table keyed by id.
 * It also keeps a copy of them sorted by each entry's Order for display. The static constructor
 * runs Load on first use of any member, so every caller sees a filled table. Load, Unlock and
 * LockAll keep UnlockedCount in step, and Unlock counts only a change from locked to unlocked.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public static class AchievementManager {
    public static int Count { get { return Achievements.Count; } }
    public static int UnlockedCount { get; private set; }

    static Dictionary<int, Achievement> Achievements = new Dictionary<int, Achievement>();

    public static List<Achievement> AchievementsOrdered { get; private set; }

    static AchievementManager() {
        Achievements = new Dictionary<int, Achievement>();
        Load();
    }

    public static void Load() {
        // The Count guard makes Load do nothing after the first successful read. LockAll does not
        // empty the table, so it never causes a reload.
        if (Count <= 0) {
            UnlockedCount = 0;

            TextAsset textAsset = Resources.Load<TextAsset>("Texts/Achievements");
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(textAsset.text);

            Achievements.Clear();

            // Each element child of the document's last node becomes one achievement, and a
            // repeated Id makes Add throw.
            foreach (XmlNode node in doc.LastChild.SelectNodes("*")) {
                Achievement achievement = new Achievement(node);
                Achievements.Add(achievement.Id, achievement);
                if (!achievement.IsLocked) {
                    UnlockedCount++;
                }
            }

            AchievementsOrdered = new List<Achievement>(Achievements.Values);
            AchievementsOrdered.Sort(Compare);
        }
    }

    /// <summary>
    /// Null entries sort first and the rest sort by ascending Order. List.Sort is unstable, so
    /// achievements that share an Order value may come out in any relative order.
    /// </summary>
    static int Compare(Achievement x, Achievement y) {
        if (x == null && y == null) return 0;
        if (x == null) return -1;
        if (y == null) return 1;
        return x.Order.CompareTo(y.Order);
    }

    public static Achievement Get(int id) {
        Achievement achievement;
        Achievements.TryGetValue(id, out achievement);
        return achievement;
    }

    public static void Unlock(int id) {
        // Unknown ids and achievements that are already unlocked are ignored, so unlocking the
        // same id twice counts once.
        if (Achievements.ContainsKey(id) && Achievements[id].IsLocked) {
            Achievements[id].Unlock();
            UnlockedCount++;
        }
    }

    public static void LockAll() {
        foreach (var achievement in Achievements.Values) {
            achievement.Lock();
        }
        UnlockedCount = 0;
    }
}
