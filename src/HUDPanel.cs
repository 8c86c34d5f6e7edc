/*
 * Keeps the Count text equal to GameData.KillCount. It subscribes to KillCountChanged while
 * enabled and unsubscribes when disabled. It also refreshes once on enable, so the text is right
 * before any change fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDPanel : MonoBehaviour
{
    private Text CountText;

    void Awake()
    {
        CountText = GameObject.Find("Count").GetComponent<Text>();
    }

    public void OnEnable()
    {
        GameData.KillCountChanged += OnKillCountChanged;

        OnKillCountChanged();
    }

    public void OnDisable()
    {
        GameData.KillCountChanged -= OnKillCountChanged;
    }

    private void OnKillCountChanged()
    {
        CountText.text = GameData.KillCount.ToString();
    }
}
