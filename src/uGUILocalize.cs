/*
 * Keeps a Text label showing the translation for its key. The label refreshes when enabled, and
 * again whenever TextManager raises LanguageChanged while the label is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class uGUILocalize : MonoBehaviour {
    Text label;

    public string key;

    void Awake() {
        label = GetComponent<Text>();
    }

    void Start() {
        SetText();
    }

    void OnEnable() {
        SetText();
        // Because it subscribes only while enabled, a disabled label misses language changes and
        // catches up on its next OnEnable.
        TextManager.Instance.LanguageChanged += SetText;
    }

    void OnDisable() {
        TextManager.Instance.LanguageChanged -= SetText;
    }

    void SetText() {
        // An empty key blanks the label, and an unknown key shows TextManager's not-found text.
        if (!string.IsNullOrEmpty(key)) {
            label.text = TextManager.Instance.GetText(key);
        } else {
            label.text = string.Empty;
        }
    }

    public void SetKey(string key) {
        this.key = key;
        SetText();
    }
}
