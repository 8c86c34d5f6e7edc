/*
 * Fills the end-of-game panel each time it opens: score and best, then exactly one strip. It picks
 * the gift strip if its gift is ready, else the ad strip if an ad is ready, else the gift strip
 * with its countdown. Play stays hidden until OnOpened runs; Play restarts the Game and Share
 * posts a score message.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ResultPanel : MonoBehaviour
{
    void OnEnable()
    {
        // Using >= means a score tying the stored best also reads as a new highscore.
        transform.Find("Best").GetComponent<Text>().text = PlayerData.LastScore >= PlayerData.BestScore ? "New Highscore!" : "Best " + PlayerData.BestScore;
        transform.Find("Score").GetComponent<Text>().text = PlayerData.LastScore.ToString();

        transform.Find("Reward").gameObject.SetActive(false);
        transform.Find("Play").gameObject.SetActive(false);
        transform.Find("GiftStrip").gameObject.SetActive(false);
        // Both strips start hidden, so only the one chosen below is shown.
        transform.Find("AdsStrip").gameObject.SetActive(false);

        if (transform.Find("GiftStrip").GetComponent<IStrip>().IsReady)
        {
            transform.Find("GiftStrip").gameObject.SetActive(true);
        }
        else
        {
            if (transform.Find("AdsStrip").GetComponent<IStrip>().IsReady)
            {
                transform.Find("AdsStrip").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("GiftStrip").gameObject.SetActive(true);
            }
        }
    }

    private void OnOpened()
    {
        transform.Find("Play").gameObject.SetActive(true);
    }

    public void Play()
    {
        FindObjectOfType<Game>().Restart();
    }

    public void Share()
    {
        string message = "I scored " + PlayerData.LastScore + " on #axenslash. My best is " + PlayerData.BestScore + "! #TeamViking vs #TeamUnicorn";

        if (PlayerData.LastScore >= PlayerData.BestScore)
        {
            message = "New highscore of " + PlayerData.LastScore + " on #axenslash! #TeamViking vs #TeamUnicorn";
        }

        // The message is passed along with a fixed screenshot path under persistentDataPath.
        string file = Application.persistentDataPath + "/screenshot.png";

        new NativeShare().Share(message, file, message, string.Empty);
    }

    public void ShowStore()
    {
        SceneManager.LoadScene("Store");
    }
}
