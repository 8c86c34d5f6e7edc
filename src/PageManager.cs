/*
 * Lazily created single instance that page buttons call with a page name through LoadPage, which
 * loads the scene of that name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PageManager
{
    static PageManager instance;

    PageManager()
    {
    }

    public static PageManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PageManager();
            }
            return instance;
        }
    }

    public void LoadPage(string page)
    {
        SceneManager.LoadScene(page);
    }

}
