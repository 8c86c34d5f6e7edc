/*
 * Runs a timed free gift. Once the stored next-gift time has passed, the button grants a random
 * coin amount, moves the next gift six hours out, saves, and schedules reminder notifications.
 * Awake caches the Button and Timer children and the Reward label on the parent. Start gives a
 * fresh profile its first gift one hour away, and Update counts the timer down each frame until it
 * swaps back to the button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using DG.Tweening;

public class GiftStrip : MonoBehaviour, IStrip
{
    private GameObject Button;
    private GameObject Timer;
    private GameObject Reward;

    /// <summary>
    /// Wait between gifts, and also the base delay for the reminders.
    /// </summary>
    private TimeSpan GiftTime = TimeSpan.FromHours(6);

    public bool IsReady
    {
        get
        {
            return DateTime.Now >= PlayerData.NextGiftDate;
        }
    }

    public void GetGift()
    {
        if (DateTime.Now >= PlayerData.NextGiftDate)
        {
            // Fills a WeightedBag with five pairs, and Next draws the int that becomes the payout.
            WeightedBag<int> bag = new WeightedBag<int>();
            bag.Add(50, 150);
            bag.Add(100, 60);
            bag.Add(150, 30);
            bag.Add(200, 10);
            bag.Add(400, 1);
            int amount = bag.Next();

            PlayerData.Money += amount;

            PlayerData.NextGiftDate = DateTime.Now + GiftTime;

            PlayerData.Save();

            Button.SetActive(false);
            Timer.SetActive(true);
            Reward.SetActive(true);
            Reward.GetComponent<Text>().text = amount.ToString();

            DOVirtual.DelayedCall(1f, () =>
            {
                Reward.SetActive(false);
            });

            SetNotifications(GiftTime);

            Analytics.CustomEvent("Gift", new Dictionary<string, object>
            {
                {"Amount", amount}
            });
        }
    }

    /// <summary>
    /// Clears earlier reminders, then schedules three at delay, delay plus 3 hours and delay plus 6
    /// hours; after a claim that is 6, 9 and 12 hours later.
    /// </summary>
    private void SetNotifications(TimeSpan delay)
    {
        NativeNotification.ClearNotifications();

        NativeNotification.SetNotification(1, "Gift unlocked", "Get your free gift now!", delay, new Color32(235, 238, 37, 255));
        NativeNotification.SetNotification(2, "Gift unlocked", "Play a game to receive your gift!", delay + TimeSpan.FromHours(3), new Color32(63, 186, 254, 255));
        NativeNotification.SetNotification(3, "Gift unlocked", "Unicorns gonna steal your gift!", delay + TimeSpan.FromHours(6), new Color32(255, 63, 176, 255));
    }

    private void SetFirstGift()
    {
        // MinValue with zero play time marks a fresh profile; without this the unset date would
        // make the gift ready at once.
        if (PlayerData.NextGiftDate == DateTime.MinValue && PlayerData.TotalPlayTime == TimeSpan.Zero)
        {
            PlayerData.NextGiftDate = DateTime.Now.AddHours(1);
            SetNotifications(TimeSpan.FromHours(1));
        }
    }

    void Awake()
    {
        Button = transform.Find("Button").gameObject;
        Timer = transform.Find("Timer").gameObject;
        Reward = transform.parent.Find("Reward").gameObject;
    }

    void Start()
    {
        SetFirstGift();
        // OnEnable already ran before Start, using the date from before SetFirstGift, so it is
        // repeated to show the right child.
        OnEnable();
    }

    void OnEnable()
    {
        Button.SetActive(IsReady);
        Timer.SetActive(!IsReady);
    }

    void Update()
    {
        if (Timer.activeSelf)
        {
            if (DateTime.Now < PlayerData.NextGiftDate)
            {
                // Remaining span as clock text, e.g. 5h 3m 2s left gives 05:03:02.
                Timer.GetComponentInChildren<Text>().text = new DateTime((PlayerData.NextGiftDate - DateTime.Now).Ticks).ToString("HH:mm:ss");
            }
            else
            {
                Timer.SetActive(false);
                Button.SetActive(true);
            }
        }
    }
}
