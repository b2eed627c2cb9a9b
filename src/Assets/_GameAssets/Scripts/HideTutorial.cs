using System;
using UnityEngine;

/// <summary>
/// Put on a popup window: while such windows are open, the tutorial hints are hidden.
/// The events pass the number of these windows open now.
/// </summary>
public class HideTutorial : MonoBehaviour
{
    public static event Action<int> OnWindowShow;
    public static event Action<int> OnWindowHide;

    private static int _activeWindows;

    private void OnEnable()
    {
        _activeWindows++;
        OnWindowShow?.Invoke(_activeWindows);
    }

    private void OnDisable()
    {
        _activeWindows--;
        OnWindowHide?.Invoke(_activeWindows);
    }
}
