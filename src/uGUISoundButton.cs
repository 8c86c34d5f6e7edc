/*
 * Toggle button that flips the mute of all three SoundManager channels. It shows enableSprite or
 * disableSprite based on the music channel alone.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class uGUISoundButton : BaseButton, IPointerClickHandler {
    public Image graphic;
    public Sprite enableSprite;
    public Sprite disableSprite;

    void Awake() {
        if (!graphic) {
            // If no graphic is assigned, it uses the first Image on this object or its children.
            graphic = GetComponentInChildren<Image>();
        }
    }

    void Start() {
        SetSprite();
    }

    public void OnPointerClick(PointerEventData eventData) {
        Toggle();
        SetSprite();
    }

    void Toggle() {
        // Each flag is flipped on its own. If only music was muted, a click unmutes music and
        // mutes sound and fx.
        SoundManager.Instance.MusicMute = !SoundManager.Instance.MusicMute;
        SoundManager.Instance.SoundMute = !SoundManager.Instance.SoundMute;
        SoundManager.Instance.FxMute = !SoundManager.Instance.FxMute;
    }

    void SetSprite() {
        if (!SoundManager.Instance.MusicMute) {
            graphic.sprite = enableSprite;
        } else {
            graphic.sprite = disableSprite;
        }
    }
}
