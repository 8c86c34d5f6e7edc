/*
 * Store scene controller: opens the Store panel on start, and each Show method hides all panels
 * before showing one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Store : MonoBehaviour
{
    void Start()
    {
        PanelManager.Instance.Initialize();
        PanelManager.Instance.ShowPanel("Store");
    }

    public void ShowStore()
    {
        PanelManager.Instance.HideAll();
        PanelManager.Instance.ShowPanel("Store");
    }

    public void ShowCredits()
    {
        PanelManager.Instance.HideAll();
        PanelManager.Instance.ShowPanel("Credits");
    }

    public void ShowIAP()
    {
        PanelManager.Instance.HideAll();
        PanelManager.Instance.ShowPanel("IAP");
    }

    void Update()
    {
        // Escape on the Store panel returns to the Loader scene; on any other panel it returns to
        // the Store panel.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (PanelManager.Instance.GetPanel("Store").gameObject.activeSelf)
            {
                SceneManager.LoadScene("Loader");
            }
            else
            {
                ShowStore();
            }
        }
    }
}
