/*
 * Runs the skin store screen. The scroll rect's centered item selects a skin, and Setup rewrites
 * the name, level, upgrade and play/price widgets for it. The buttons spend money, save the
 * profile and refresh the screen. On start it snaps the scroll to the equipped skin, at position
 * Id minus one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StorePanel : MonoBehaviour
{
    private Skin SelectedSkin;

    void Start()
    {
        SelectedSkin = PlayerData.Skin;
        GetComponentInChildren<SnapScrollRect>().Snap(SelectedSkin.Id - 1);
        Setup();
    }

    void OnEnable()
    {
        GetComponentInChildren<SnapScrollRect>().ItemCentered += OnItemCentered;
    }

    void OnDisable()
    {
        GetComponentInChildren<SnapScrollRect>().ItemCentered -= OnItemCentered;
    }

    void OnItemCentered(GameObject item)
    {
        SelectedSkin = item.GetComponent<SkinPanel>().skin;
        Setup();
    }

    public void Setup()
    {
        if (SelectedSkin == null)
            return;

        transform.Find("Skins/Name").GetComponent<Text>().text = SelectedSkin.Name;

        // A locked skin shows only its price on the play button, which then buys it.
        if (SelectedSkin.IsLocked)
        {
            transform.Find("Skins/Level").GetComponent<Text>().text = "Locked";
            transform.Find("Skins/Upgrade").gameObject.SetActive(false);
            transform.Find("Skins/Play/Icon").gameObject.SetActive(false);
            transform.Find("Skins/Play/Price").gameObject.SetActive(true);
            transform.Find("Skins/Play/Price").GetComponent<Text>().text = SelectedSkin.Price.ToString();
        }
        else
        {
            transform.Find("Skins/Level").GetComponent<Text>().text = SelectedSkin.Level < 10 ? "Level " + SelectedSkin.Level.ToString() + "/10" : "Level Max";

            // The upgrade button is hidden once the skin reaches its top level.
            if (SelectedSkin.LevelNormalized >= 1f)
            {
                transform.Find("Skins/Upgrade").gameObject.SetActive(false);
            }
            else
            {
                transform.Find("Skins/Upgrade").gameObject.SetActive(true);
                transform.Find("Skins/Upgrade/Price").GetComponent<Text>().text = SelectedSkin.Price.ToString();
            }

            transform.Find("Skins/Play/Icon").gameObject.SetActive(true);
            transform.Find("Skins/Play/Price").gameObject.SetActive(false);
        }
    }

    public void Upgrade()
    {
        // Saving and refreshing run even when the upgrade didn't happen for lack of money.
        if (SelectedSkin.IsLocked == false)
        {
            SelectedSkin.Upgrade();
            PlayerData.Save();
            Setup();
        }
    }

    public void PlayOrBuy()
    {
        if (SelectedSkin.IsLocked == true)
        {
            SelectedSkin.Unlock();
            PlayerData.Save();
            Setup();
        }
        else
        {
            // An unlocked skin is equipped, the profile is saved, and the Loader scene is loaded.
            SelectedSkin.Equip();
            PlayerData.Save();
            SceneManager.LoadScene("Loader");
        }
    }
}
