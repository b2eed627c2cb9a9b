// Stand-in for 2D Toolkit's UI item, the clickable part of every tk2d button (tk2d is not to be had here).
using System;
using UnityEngine;

// There is no touch input: the host calls SimulateClick / SimulateHover. An item whose behaviour is
// disabled or whose GameObject is inactive in the hierarchy takes no input; nor does one whose collider
// is switched off (tk2d finds items by raycasting their colliders).
public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnDownMethodName = "";
    public string SendMessageOnUpMethodName = "";
    public string SendMessageOnClickMethodName = "";
    public string SendMessageOnReleaseMethodName = "";

    public event Action OnDown;
    public event Action OnUp;
    public event Action OnClick;
    public event Action OnRelease;
    public event Action OnHoverOver;
    public event Action OnHoverOut;

    private bool isHoverOver, isPressed;

    public bool AcceptsInput
    {
        get { return this != null && enabled && gameObject.activeInHierarchy && (GetComponent<Collider>() == null || GetComponent<Collider>().enabled); }
    }

    // Press and release over the item: OnDown, OnUp, OnClick, OnRelease, each with its message.
    public void SimulateClick()
    {
        SimulatePress();
        SimulateRelease();
    }

    // Press and hold: OnDown with its message; SimulateRelease lets go over the item. The pointer is over the item
    // (Input.mousePosition: where the main camera shows it).
    public void SimulatePress()
    {
        if (!AcceptsInput) return;
        if (Camera.main != null) Input.mousePosition = Camera.main.WorldToScreenPoint(transform.position);
        isPressed = true;
        Fire(OnDown, SendMessageOnDownMethodName);
    }

    public void SimulateRelease()
    {
        if (!isPressed) return;
        isPressed = false;
        Fire(OnUp, SendMessageOnUpMethodName);
        Fire(OnClick, SendMessageOnClickMethodName);
        Fire(OnRelease, SendMessageOnReleaseMethodName);
    }

    // The pointer enters (true) or leaves (false) the item.
    public void SimulateHover(bool over)
    {
        if (over == isHoverOver || (over && !AcceptsInput)) return;
        isHoverOver = over;
        Action handler = over ? OnHoverOver : OnHoverOut;
        if (handler != null) handler();
    }

    private void OnDisable()
    {
        isHoverOver = false;
        isPressed = false;
    }

    private void Fire(Action handler, string methodName)
    {
        if (handler != null) handler();
        if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName))
        {
            sendMessageTarget.SendMessage(methodName, this, SendMessageOptions.RequireReceiver);
        }
    }
}

// Stock tk2d's base of the UI controls: the item that drives it and the target of its messages.
public abstract class tk2dUIBaseItemControl : MonoBehaviour
{
    public tk2dUIItem uiItem;
    public GameObject sendMessageTarget;

    protected void FindUIItem()
    {
        if (uiItem == null) uiItem = GetComponent<tk2dUIItem>();
    }

    protected void DoSendMessage(string methodName, object param)
    {
        if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName))
        {
            sendMessageTarget.SendMessage(methodName, param, SendMessageOptions.RequireReceiver);
        }
    }

    protected bool AcceptsInput
    {
        get { return enabled && gameObject.activeInHierarchy; }
    }
}

// Flips on its item's click; IsOn set by code sends no message, as in stock tk2d.
public class tk2dUIToggleButton : tk2dUIBaseItemControl
{
    public GameObject offStateGO;
    public GameObject onStateGO;
    [SerializeField] private bool isOn = true;
    public string SendMessageOnToggleMethodName = "";

    public bool IsOn
    {
        get { return isOn; }
        set
        {
            if (isOn == value) return;
            isOn = value;
            SetState();
        }
    }

    private void OnEnable()
    {
        SetState();
        FindUIItem();
        if (uiItem != null) uiItem.OnClick += ButtonClick;
    }

    private void OnDisable()
    {
        if (uiItem != null) uiItem.OnClick -= ButtonClick;
    }

    private void ButtonClick()
    {
        isOn = !isOn;
        SetState();
        DoSendMessage(SendMessageOnToggleMethodName, this);
    }

    private void SetState()
    {
        if (offStateGO != null) offStateGO.SetActive(!isOn);
        if (onStateGO != null) onStateGO.SetActive(isOn);
    }
}

// Value 0..1; a change, by code or by SimulateDrag, sends the message, as in stock tk2d.
public class tk2dUIScrollbar : tk2dUIBaseItemControl
{
    [SerializeField] private float value;
    public string SendMessageOnScrollMethodName = "";

    public float Value
    {
        get { return value; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == this.value) return;
            this.value = v;
            DoSendMessage(SendMessageOnScrollMethodName, this);
        }
    }

    // The player drags the thumb to this value.
    public void SimulateDrag(float newValue)
    {
        if (AcceptsInput) Value = newValue;
    }
}

public class tk2dUIProgressBar : MonoBehaviour
{
    [SerializeField] private float percent;

    public float Value
    {
        get { return percent; }
        set { percent = Mathf.Clamp01(value); }
    }
}

// Setting Text by code sends nothing; typing (SimulateTyping) sends the message.
public class tk2dUITextInput : tk2dUIBaseItemControl
{
    [SerializeField] private string text = "";
    public string emptyDisplayText = "";
    public int maxCharacterLength = 30;
    public tk2dTextMesh inputLabel;
    public tk2dTextMesh emptyDisplayLabel;
    public string SendMessageOnTextChangeMethodName = "";

    public string Text
    {
        get { return text; }
        set
        {
            string v = value ?? "";
            if (v.Length > maxCharacterLength) v = v.Substring(0, maxCharacterLength);
            text = v;
            ShowText();
        }
    }

    private void Awake()
    {
        ShowText();
    }

    // The player types these characters at the end of the text; '\b' erases the last one.
    public void SimulateTyping(string typed)
    {
        if (!AcceptsInput || string.IsNullOrEmpty(typed)) return;
        string v = text;
        foreach (char ch in typed)
        {
            if (ch == '\b') { if (v.Length > 0) v = v.Substring(0, v.Length - 1); }
            else if (ch != '\n' && ch != '\r' && v.Length < maxCharacterLength) v += ch;
        }
        if (v == text) return;
        text = v;
        ShowText();
        DoSendMessage(SendMessageOnTextChangeMethodName, this);
    }

    private void ShowText()
    {
        if (inputLabel != null)
        {
            inputLabel.text = text;
            inputLabel.Commit();
        }
        if (emptyDisplayLabel != null)
        {
            emptyDisplayLabel.text = emptyDisplayText;
            emptyDisplayLabel.Commit();
            emptyDisplayLabel.gameObject.SetActive(text.Length == 0);
        }
    }
}
