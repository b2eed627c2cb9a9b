/*
 * Rate-the-game window whose three buttons all hide it through the window manager; only the "now"
 * button also records that the game was rated.
 */
using UnityEngine;
using TimeManagerEngine;

/// <summary>
/// ОКНО ОЦЕНИТЬ ИГРУ
/// </summary>
public class RateUsPanel : wqWindowCustomClip
{
    [SerializeField] private string _urlAndroid;
    [SerializeField] private string _urlIOS;
    [SerializeField] private string _urlMAC;
    [SerializeField] private string _urlAmazon;

    public void OnButtonNow_Clicker()
    {
        // Saving right after setting "GameRated" to 1 writes the flag to storage straight away
        // rather than waiting for a later save.
        PlayerPrefs.SetInt("GameRated", 1);
        PlayerPrefs.Save();
        wqSingleWindowManager.Instance.wndManager.HideWnd(this);
    }

    // ОПОВЕСТИТЬ ПОЗЖЕ
    public void OnButtonLater_Clicker()
    {
        wqSingleWindowManager.Instance.wndManager.HideWnd(this);
    }

    // НЕ ОПОВЕЩАТЬ 
    public void OnButtonNotNow_Clicker()
    {
        wqSingleWindowManager.Instance.wndManager.HideWnd(this);
    }
}
