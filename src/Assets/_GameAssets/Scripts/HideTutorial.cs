using System;
using System.Collections.Generic;
using TimeManagerEngine;
using UnityEngine;

/// <summary>
/// Put beside a window manager: relays its windows shown and hidden, so that the tutorial hints hide while any is open.
/// The events pass the number of its windows open now.
/// </summary>
public class HideTutorial : MonoBehaviour
{
    public static event Action<int> OnWindowShow;
    public static event Action<int> OnWindowHide;

    private readonly HashSet<wqWindow> _openWindows = new HashSet<wqWindow>();

    private void OnEnable()
    {
        GetComponent<wqWindowManager>().OnWindowShowed += WindowShowed;
        GetComponent<wqWindowManager>().OnWindowHided += WindowHided;
    }

    private void OnDisable()
    {
        GetComponent<wqWindowManager>().OnWindowShowed -= WindowShowed;
        GetComponent<wqWindowManager>().OnWindowHided -= WindowHided;
    }

    private void WindowShowed(wqWindow window)
    {
        _openWindows.Add(window);
        OnWindowShow?.Invoke(_openWindows.Count);
    }

    private void WindowHided(wqWindow window)
    {
        _openWindows.Remove(window);
        OnWindowHide?.Invoke(_openWindows.Count);
    }
}
