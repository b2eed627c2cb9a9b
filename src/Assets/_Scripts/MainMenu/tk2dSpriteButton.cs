// The studio's tk2d sprite button (the twin of MPCbutton): a sprite per button state.
using UnityEngine;

// kDisabled disables the tk2dUIItem, so the button takes no clicks; every other state enables it.
public class tk2dSpriteButton : MonoBehaviour
{
    public enum eButtonState { kNormal, kDisabled, mute, selecting }

    public tk2dUIItem uiItem;
    public tk2dBaseSprite sprite;
    public string normalSpriteName = "";
    public string disabledSpriteName = "";
    public string muteSpriteName = "";
    public string selectingSpriteName = "";
    [SerializeField] private eButtonState buttonState = eButtonState.kNormal;

    public eButtonState ButtonState
    {
        get { return buttonState; }
        set { buttonState = value; Apply(); }
    }

    private void Awake()
    {
        Apply();
    }

    private void Apply()
    {
        if (uiItem == null) uiItem = GetComponent<tk2dUIItem>();
        if (sprite == null) sprite = GetComponent<tk2dBaseSprite>();
        if (uiItem != null) uiItem.enabled = buttonState != eButtonState.kDisabled;
        string spriteName = buttonState == eButtonState.kDisabled ? disabledSpriteName
            : buttonState == eButtonState.mute ? muteSpriteName
            : buttonState == eButtonState.selecting ? selectingSpriteName : normalSpriteName;
        if (sprite != null && !string.IsNullOrEmpty(spriteName)) sprite.SetSprite(spriteName);
    }
}
