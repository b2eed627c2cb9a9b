// Stand-in for 2D Toolkit's text mesh (tk2d is not to be had here).
using UnityEngine;

// Text shows as set (no mesh to rebuild), so Commit has nothing left to do.
public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] private string _text = "";
    [SerializeField] private Color _color = Color.white;
    public float characterWidth = 10f;
    public float lineHeight = 20f;
    public Vector3 scale = Vector3.one;

    public string text
    {
        get { return _text; }
        set { _text = value ?? ""; }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public void Commit()
    {
    }

    // Estimated from fixed character cells (the font is not at hand): widest line by line count.
    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        string[] lines = (str ?? "").Split('\n');
        int widest = 0;
        foreach (string line in lines) widest = Mathf.Max(widest, line.Length);
        var size = new Vector3(widest * characterWidth * scale.x, lines.Length * lineHeight * scale.y, 0);
        return new Bounds(new Vector3(size.x / 2, -size.y / 2, 0), size);
    }
}
