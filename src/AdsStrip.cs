/*
 * Offers a rewarded video ad on the result screen and pays 20 coins for a fully watched ad.
 * ShowRewardedAd only calls Advertisement.Show once the "rewardedVideo" placement is ready.
 * HandleShowResult is the callback that hides this strip and, for a finished view, shows the
 * parent's Reward label from 1 to 2 seconds after the result.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using DG.Tweening;

public class AdsStrip : MonoBehaviour, IStrip
{
    public bool IsReady
    {
        get
        {
            return Advertisement.IsReady("rewardedVideo");
        }
    }

    public void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = HandleShowResult });
        }
        else
        {
            Debug.Log("Not Ready");
        }
    }

    /// <summary>
    /// Hides the strip for every result, so the offer disappears whether the ad finished, was
    /// skipped or failed.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        gameObject.SetActive(false);

        switch (result)
        {
            case ShowResult.Finished:
                PlayerData.Money += 20;
                transform.parent.Find("Reward").GetComponent<Text>().text = "20";
                DOVirtual.DelayedCall(1f, () =>
                {
                    transform.parent.Find("Reward").gameObject.SetActive(true);
                });
                DOVirtual.DelayedCall(2f, () =>
                {
                    transform.parent.Find("Reward").gameObject.SetActive(false);
                });
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
