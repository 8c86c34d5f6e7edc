/*
 * Startup scene script: shows the Load panel with a random tagline, waits 0.75 seconds, then loads
 * the scene named "Mode" plus the player's skin Id.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Loader : MonoBehaviour
{
    string[] LoadingTexts = new string[]
    {
        "#axenslash",
        "#TeamViking",
        "#TeamUnicorn",
        "Sharpening axe",
        "Strengthening helmet",
        "Spreading sparkles",
        "Eating rainbows",
        "Leeroooy Jenkins",
        "This is Sparta !"
    };

    IEnumerator Start()
    {
        PanelManager.Instance.Initialize();
        PanelManager.Instance.ShowPanel("Load");

        // Integer Random.Range excludes the upper bound, so any of the nine entries can be picked.
        FindObjectOfType<Text>().text = LoadingTexts[Random.Range(0, LoadingTexts.Length)];

        yield return new WaitForSeconds(0.75f);

        AsyncOperation async = SceneManager.LoadSceneAsync("Mode" + PlayerData.Skin.Id);
        yield return async;
    }
}
