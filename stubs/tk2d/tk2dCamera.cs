// Stand-in for 2D Toolkit's camera (tk2d is not to be had here).
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    public int nativeResolutionWidth = 1920;
    public int nativeResolutionHeight = 1080;
    [SerializeField] private float zoomFactor = 1f;

    // The resolution the scenes are laid out for.
    public Vector2 NativeResolution
    {
        get { return new Vector2(nativeResolutionWidth, nativeResolutionHeight); }
    }

    // The resolution the game shows at: the screen's.
    public Vector2 TargetResolution
    {
        get { return new Vector2(Screen.width, Screen.height); }
    }

    public float ZoomFactor
    {
        get { return zoomFactor; }
        set { zoomFactor = Mathf.Max(0.01f, value); }
    }
}
