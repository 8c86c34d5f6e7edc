/*
 * Title panel: Play stays hidden until OnOpened runs, then starts the Game; ShowStore switches to
 * the Store scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartPanel : MonoBehaviour
{
    void OnEnable()
    {
        transform.Find("Play").gameObject.SetActive(false);
    }

    private void OnOpened()
    {
        transform.Find("Play").gameObject.SetActive(true);
    }

    public void Play()
    {
        FindObjectOfType<Game>().Play();
    }

    public void ShowStore()
    {
        SceneManager.LoadScene("Store");
    }
}
