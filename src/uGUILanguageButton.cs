/*
 * Shows the highlighted sprite on this object's Image while TextManager's current language equals
 * the language field, and rechecks at Start and on each LanguageChanged while enabled; clicking
 * loads that language.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class uGUILanguageButton : BaseButton, IPointerClickHandler
{
    private Image image;

    public string language;

    public Sprite normalSprite;

    public Sprite highlightedSprite;

    private void Awake()
    {
        // Cached in Awake, which runs before OnEnable and Start, so SetSprite has it.
        image = GetComponent<Image>();
    }

    private void Start()
    {
        SetSprite();
    }
    private void OnEnable()
    {
        TextManager.Instance.LanguageChanged += SetSprite;
    }
    private void OnDisable()
    {
        TextManager.Instance.LanguageChanged -= SetSprite;
    }
    private void SetSprite()
    {
        // Exact string comparison, so language must match CurrentLanguage in case and spelling.
        if(TextManager.Instance.CurrentLanguage == language)
        {
            image.sprite = highlightedSprite;
        }
        else
        {
            image.sprite = normalSprite;
        }
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        TextManager.Instance.Load(language);
    }
}
