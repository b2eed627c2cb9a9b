/*
 * Guide window that, on Start, fills its text from the "guide_text" localization key and picks the
 * guide sprite for the player's current level; its OK button swaps the window to PausePanel.
 */
using UnityEngine;
using UnityEngine.UI;

using TimeManagerEngine;

public class GuidePanel : wqWindowCustomClip
{
    [SerializeField][Space(10)] private GuideData _guides;
    [SerializeField] private Text _levelNumber;
    [SerializeField] private Text _guideText;
    [SerializeField] private Image _guideImage;
    [SerializeField] private Text _woodCount;
    [SerializeField] private Text _stoneCount;
    [SerializeField] private Text _foodCount;
    [SerializeField] private Text _cristallCount;

    protected override void OnStartShow()
    {
        base.OnStartShow();
    }

	public void Start () {
        _guideText.text = LocalizationManager.GetLocalizedString("guide_text");
        // Levels count from 1 while sprites are indexed from 0, so level 3 shows sprite 2.
        _guideImage.sprite = _guides.GetSprite(Player.Instance.CurrentLevel - 1);
    }

	public void OnButtonOk_Clicked()
    {
        wqSingleWindowManager.Instance.wndManager.ChangeWndTo("PausePanel", true, true, true);
    }
}
