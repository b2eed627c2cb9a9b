/*
 * Tutorial hint popup that localizes a message key and shows it in one of six child windows chosen
 * by WindowType. Closing raises OnWindowClose, with true for an explicit close and false when
 * GameLogicManager reports a click on the right object, and the popup destroys itself in both
 * cases. While enabled, it hides its canvas when HideTutorial shows a window and shows it again
 * once the count drops to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using TimeManagerEngine;

/// <summary>
/// ПОДСКАЗКИ ВО ВРЕМЯ ОБУЧЕНИЯ
/// </summary>
public class TutorWindow : MonoBehaviour
{
    /// <summary>
    /// Static, so listeners hear of a close without needing a reference to the popup; the bool
    /// tells an explicit close (true) from a close caused by clicking the expected object (false).
    /// </summary>
    public static System.Action<bool> OnWindowClose;

    [SerializeField] private Text brianText;
    [SerializeField] private Text petText;
    [SerializeField] private Text bigText;
    [SerializeField] private Text arrowText;
    [SerializeField] private Text infoText;
    [SerializeField] private Text infoButtonText;


    [SerializeField] private GameObject brianWindow;
    [SerializeField] private GameObject petWindow;
    [SerializeField] private GameObject bigWindow;
    [SerializeField] private GameObject arrowWindow;
    [SerializeField] private GameObject infoWindow;
    [SerializeField] private GameObject infoButtonWindow;

    private void OnEnable()
    {
        GameLogicManager.OnClickRightObject += CloseOnClickObject;
        HideTutorial.OnWindowShow += Hide;
        HideTutorial.OnWindowHide += Show;
    }

    private void OnDisable()
    {
        GameLogicManager.OnClickRightObject -= CloseOnClickObject;
        HideTutorial.OnWindowShow -= Hide;
        HideTutorial.OnWindowHide -= Show;
    }

    public void Show(TutorialWindowConfig config)
    {
        Show(config.windowType, config.windowMsg, config.windowPosition);
    }

	public void Show(WindowType type, string msgText, WindowPosition position = WindowPosition.Default)
    {
        // msgText arrives as a localization key and is replaced by its translated text before
        // dispatch; a type with no case shows nothing.
        msgText = LocalizationManager.GetLocalizedString(msgText);

        switch (type)
        {
            case WindowType.Pet:
                ShowPet(msgText, position);
                break;
            case WindowType.Brian:
                ShowBrian(msgText, position);
                break;
            case WindowType.BigWindow:
                ShowBig(msgText);
                break;
            case WindowType.ArrowWindow:
                ShowArrowWindow(msgText, position);
                break;
            case WindowType.Info:
                ShowInfo(msgText, position);
                break;
            case WindowType.InfoButton:
                ShowInfoButton(msgText, position);
                break;
        }
    }

    private void ShowInfoButton(string msgText, WindowPosition position)
    {
        infoButtonWindow.SetActive(true);
        infoButtonWindow.GetComponent<PositionedWindow>().SetPosition(position);
        infoButtonText.text = msgText;
    }

    private void ShowInfo(string msgText, WindowPosition position)
    {
        infoWindow.SetActive(true);
        infoWindow.GetComponent<PositionedWindow>().SetPosition(position);
        infoText.text = msgText;
    }

    private void ShowArrowWindow(string msgText, WindowPosition position)
    {
        arrowWindow.SetActive(true);
        // Unlike the other placed windows, this one is positioned by its ArrowWindow component;
        // the big window takes no position at all.
        arrowWindow.GetComponent<ArrowWindow>().SetPosition(position);
        arrowText.text = msgText;
    }

    public void ShowPet(string msgText, WindowPosition position)
    {
        petText.text = msgText;
        petWindow.GetComponent<PositionedWindow>().SetPosition(position);
        petWindow.SetActive(true);
    }

    public void ShowBrian (string msgText, WindowPosition position)
    {
        brianText.text = msgText;
        brianWindow.GetComponent<PositionedWindow>().SetPosition(position);
        brianWindow.SetActive(true);
    }

    public void ShowBig(string msgText)
    {
        bigText.text = msgText;
        bigWindow.SetActive(true);
    }

    public void CloseWindow()
    {
        OnWindowClose?.Invoke(true);
        Destroy(gameObject);
    }

    public void CloseOnClickObject()
    {
        OnWindowClose?.Invoke(false);
        Destroy(gameObject);
    }

    /// <summary>
    /// For an active object OnDisable runs before this, so this removes the same handler a second
    /// time, and removing a handler that is absent has no effect.
    /// </summary>
    private void OnDestroy()
    {
        GameLogicManager.OnClickRightObject -= CloseOnClickObject;
    }

    /// <summary>
    /// The count is ignored here, so any HideTutorial show event turns the canvas off.
    /// </summary>
    private void Hide(int activeWindows)
    {
        GetComponentInChildren<Canvas>().enabled = false;
    }

    private void Show(int activeWindows) 
    {
        // Only a count of zero or less re-enables the canvas; for example, a count of 1 keeps it
        // hidden and a count of 0 shows it.
        if (activeWindows <= 0) GetComponentInChildren<Canvas>().enabled = true;
    }
}
