/*
 * Moves a tutorial message window to a spot chosen by WindowPosition, measured in its parent's
 * local space. The first call stores the window's starting local position. Every later call starts
 * from that stored spot, so repeated calls never add up.
 */
using UnityEngine;

/// <summary>
/// A tutorial message window that is put in one of nine places of the screen,
/// at its own place (Default) or a bit higher (HeightPlus).
/// </summary>
public class PositionedWindow : MonoBehaviour
{
    [SerializeField] private Vector2 _sideOffset = new Vector2(500f, 250f);
    [SerializeField] private float _heightPlus = 150f;

    private bool _isDefaultSaved;
    private Vector3 _defaultPosition;

    public void SetPosition(WindowPosition position)
    {
        // This is saved lazily on the first call rather than in Awake, so the starting spot is
        // whatever place the window had before it was first moved.
        if (!_isDefaultSaved)
        {
            _defaultPosition = transform.localPosition;
            _isDefaultSaved = true;
        }

        // Any value outside the nine grid spots and HeightPlus, such as Default, leaves the window
        // at its saved spot.
        Vector3 pos = _defaultPosition;
        switch (position)
        {
            case WindowPosition.TL: pos = Place(-1, 1); break;
            case WindowPosition.TC: pos = Place(0, 1); break;
            case WindowPosition.TR: pos = Place(1, 1); break;
            case WindowPosition.ML: pos = Place(-1, 0); break;
            case WindowPosition.MC: pos = Place(0, 0); break;
            case WindowPosition.MR: pos = Place(1, 0); break;
            case WindowPosition.BL: pos = Place(-1, -1); break;
            case WindowPosition.BC: pos = Place(0, -1); break;
            case WindowPosition.BR: pos = Place(1, -1); break;
            case WindowPosition.HeightPlus: pos.y += _heightPlus; break;
        }
        transform.localPosition = pos;
    }

    private Vector3 Place(int column, int row)
    {
        // The grid is centred on the parent's origin, not on the saved spot, and only z is kept
        // from it. For example, TR gives (500, 250, z) with the default offsets.
        return new Vector3(column * _sideOffset.x, row * _sideOffset.y, _defaultPosition.z);
    }
}
