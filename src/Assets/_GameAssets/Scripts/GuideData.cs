using System;
using UnityEngine;

/// <summary>
/// Guide pictures, one per level (index = level number - 1).
/// </summary>
[Serializable]
public class GuideData
{
    [SerializeField] private Sprite[] _guides;

    public Sprite GetSprite(int index)
    {
        return _guides[index];
    }
}
