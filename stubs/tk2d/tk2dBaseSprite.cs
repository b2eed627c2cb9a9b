// Stand-in for 2D Toolkit's sprite base class and tk2dSprite (tk2d is not to be had here); `alpha` and ForceCreateCollider are the studio's own additions.
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] protected tk2dSpriteCollectionData collection;
    [SerializeField] protected int _spriteId = 0;
    [SerializeField] protected Color _color = Color.white;
    [SerializeField] protected Vector3 _scale = Vector3.one;
    [SerializeField] protected int renderLayer = 0;
    public Mesh meshColliderMesh;
    protected tk2dSpriteCollectionData collectionInst;

    public tk2dSpriteCollectionData Collection
    {
        get { return collection; }
        set { collection = value; collectionInst = value; }
    }

    public int spriteId
    {
        get { return _spriteId; }
        set
        {
            if (value == _spriteId) return;
            int oldCount = CurrentSprite != null ? CurrentSprite.positions.Length : -1;
            _spriteId = value;
            if (CurrentSprite == null) return;
            if (oldCount != CurrentSprite.positions.Length) UpdateGeometry(); else UpdateVertices();
            UpdateMaterial();
        }
    }

    // The definition shown, or null while the sprite has no collection or an id outside it.
    public tk2dSpriteDefinition CurrentSprite
    {
        get
        {
            if (collection == null || collection.spriteDefinitions == null) return null;
            if (_spriteId < 0 || _spriteId >= collection.spriteDefinitions.Length) return null;
            return collection.spriteDefinitions[_spriteId];
        }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; UpdateColors(); }
    }

    public float alpha
    {
        get { return _color.a; }
        set { Color c = _color; c.a = value; color = c; }
    }

    public Vector3 scale
    {
        get { return _scale; }
        set { _scale = value; UpdateVertices(); }
    }

    protected void Awake()
    {
        if (collection != null) collectionInst = collection;
    }

    public void SetSprite(int newSpriteId)
    {
        spriteId = newSpriteId;
    }

    // tk2d logs an error for a name its collection lacks; the stand-in's collections hold no art, so a
    // missing name is added as a blank definition and shown, as the shipped atlas would have it.
    public bool SetSprite(string spriteName)
    {
        if (collection == null) Collection = gameObject.AddComponent<tk2dSpriteCollectionData>();
        return SetSprite(collection, spriteName);
    }

    public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
    {
        if (newCollection == null) return false;
        return SetSprite(newCollection, newCollection.GetOrAddSpriteId(spriteName));
    }

    public bool SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        if (newCollection == null) return false;
        if (newCollection != collection)
        {
            Collection = newCollection;
            _spriteId = -1;
        }
        spriteId = newSpriteId;
        return CurrentSprite != null;
    }

    public int GetSpriteIdByName(string name)
    {
        return collection != null ? collection.GetSpriteIdByName(name) : 0;
    }

    public Bounds GetBounds()
    {
        var def = CurrentSprite;
        if (def == null) return new Bounds(Vector3.zero, Vector3.zero);
        Vector3 size = def.untrimmedBoundsData[1];
        return new Bounds(Vector3.Scale(def.untrimmedBoundsData[0], _scale),
            new Vector3(size.x * Mathf.Abs(_scale.x), size.y * Mathf.Abs(_scale.y), size.z * Mathf.Abs(_scale.z)));
    }

    public static Bounds AdjustedMeshBounds(Bounds bounds, int renderLayer)
    {
        Vector3 center = bounds.center;
        center.z = -renderLayer * 0.01f;
        bounds.center = center;
        return bounds;
    }

    protected int GetNumVertices()
    {
        return CurrentSprite != null ? CurrentSprite.positions.Length : 0;
    }

    protected void SetColors(Color32[] dest)
    {
        Color32 c = _color;
        for (int i = 0; i < dest.Length; i++) dest[i] = c;
    }

    protected virtual void SetPositions(Vector3[] positions, Vector3[] normals, Vector4[] tangents)
    {
        var def = CurrentSprite;
        for (int i = 0; i < positions.Length && i < def.positions.Length; i++) positions[i] = Vector3.Scale(def.positions[i], _scale);
        if (normals.Length == def.normals.Length) System.Array.Copy(def.normals, normals, normals.Length);
        if (tangents.Length == def.tangents.Length) System.Array.Copy(def.tangents, tangents, tangents.Length);
    }

    // Stock tk2d builds a collider from the definition's collider data; blank definitions carry none.
    protected virtual void CreateCollider()
    {
    }

    // Studio addition: give the sprite a box collider of its bounds when it has no collider.
    public void ForceCreateCollider()
    {
        if (GetComponent<Collider>() != null) return;
        var box = gameObject.AddComponent<BoxCollider>();
        Bounds b = GetBounds();
        box.center = b.center;
        box.size = b.size;
    }

    public virtual void ForceBuild()
    {
        if (collection != null) collectionInst = collection;
        if (CurrentSprite != null) Build();
    }

    /// <summary>
    /// Does nothing in this stub; in tk2d it moves and scales the sprite so that its bounds shift
    /// by dMin and dMax.
    /// </summary>
    public virtual void ReshapeBounds(Vector3 dMin, Vector3 dMax)
    {
    }

    public static T AddComponent<T>(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId) where T : tk2dBaseSprite
    {
        T sprite = go.AddComponent<T>();
        sprite._spriteId = -1;
        sprite.SetSprite(spriteCollection, spriteId);
        sprite.Build();
        return sprite;
    }

    public static T AddComponent<T>(GameObject go, tk2dSpriteCollectionData spriteCollection, string spriteName) where T : tk2dBaseSprite
    {
        return AddComponent<T>(go, spriteCollection, spriteCollection.GetOrAddSpriteId(spriteName));
    }

    // Stock tk2d builds an atlas from the texture; here a one-sprite collection named after it.
    public static GameObject CreateFromTexture<T>(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor) where T : tk2dBaseSprite
    {
        var go = new GameObject(texture != null ? texture.name : "Sprite");
        var data = go.AddComponent<tk2dSpriteCollectionData>();
        AddComponent<T>(go, data, texture != null ? texture.name : "sprite");
        return go;
    }

    public abstract void Build();
    protected abstract void UpdateMaterial();
    protected abstract void UpdateColors();
    protected abstract void UpdateVertices();
    protected abstract void UpdateGeometry();
    protected abstract int GetCurrentVertexCount();
}

// The stand-in keeps no mesh: a sprite is its collection, sprite id, colour and scale.
public class tk2dSprite : tk2dBaseSprite
{
    public override void Build() { }
    protected override void UpdateMaterial() { }
    protected override void UpdateColors() { }
    protected override void UpdateVertices() { }
    protected override void UpdateGeometry() { }
    protected override int GetCurrentVertexCount() { return GetNumVertices(); }
}
