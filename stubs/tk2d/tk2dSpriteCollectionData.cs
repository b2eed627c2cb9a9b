// Stand-in for 2D Toolkit's sprite collection (atlas) and sprite definition (tk2d is not to be had here).
using System;
using System.Collections.Generic;
using UnityEngine;

// A collection holds definitions by name; the art is blank, so each definition is a unit quad.
public class tk2dSpriteCollectionData : MonoBehaviour
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

    public int Count
    {
        get { return spriteDefinitions.Length; }
    }

    public int GetSpriteIdByName(string name)
    {
        return GetSpriteIdByName(name, 0);
    }

    public int GetSpriteIdByName(string name, int defaultValue)
    {
        for (int i = 0; i < spriteDefinitions.Length; i++)
        {
            if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name) return i;
        }
        return defaultValue;
    }

    // For SetSprite by name: a name the collection lacks becomes a new blank definition.
    internal int GetOrAddSpriteId(string name)
    {
        int id = GetSpriteIdByName(name, -1);
        if (id >= 0) return id;
        var list = new List<tk2dSpriteDefinition>(spriteDefinitions);
        list.Add(new tk2dSpriteDefinition { name = name });
        spriteDefinitions = list.ToArray();
        return spriteDefinitions.Length - 1;
    }
}

[Serializable]
public class tk2dSpriteDefinition
{
    public string name;
    public Vector3[] positions = { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
    public Vector3[] normals = new Vector3[0];
    public Vector4[] tangents = new Vector4[0];
    public Vector2[] uvs = { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
    public int[] indices = { 0, 3, 1, 2, 3, 0 };
    public Vector3[] untrimmedBoundsData = { Vector3.zero, new Vector3(1, 1, 0) };
    public Vector2 texelSize = new Vector2(1, 1);
    public Material materialInst;
}

/// <summary>
/// Empty here, while tk2d's class carries the size settings that CreateFromTexture uses. This
/// stub's CreateFromTexture ignores its size argument.
/// </summary>
public class tk2dSpriteCollectionSize
{
}
