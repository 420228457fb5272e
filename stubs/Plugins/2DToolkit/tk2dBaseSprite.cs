// Stand-in for the 2D Toolkit plug-in's tk2dBaseSprite: a sprite that keeps its collection, sprite id, colour,
// scale and flips; nothing is drawn.
using System;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

    [SerializeField] tk2dSpriteCollectionData collection;
    [SerializeField] int _spriteId;
    [SerializeField] Color _color = Color.white;
    [SerializeField] Vector3 _scale = Vector3.one;

    public event Action<tk2dBaseSprite> SpriteChanged;

    public tk2dSpriteCollectionData Collection { get => collection; set { collection = value; Build(); } }
    public int spriteId { get => _spriteId; set { if (_spriteId == value) return; _spriteId = value; Build(); } }
    public Color color { get => _color; set => _color = value; }
    public Vector3 scale { get => _scale; set => _scale = value; }
    public bool FlipX { get => _scale.x < 0; set => _scale.x = value ? -Mathf.Abs(_scale.x) : Mathf.Abs(_scale.x); }
    public bool FlipY { get => _scale.y < 0; set => _scale.y = value ? -Mathf.Abs(_scale.y) : Mathf.Abs(_scale.y); }
    public int SortingOrder { get => GetComponent<Renderer>()?.sortingOrder ?? 0; set { Renderer r = GetComponent<Renderer>(); if (r != null) r.sortingOrder = value; } }

    public tk2dSpriteDefinition CurrentSprite =>
        collection != null && _spriteId >= 0 && _spriteId < collection.spriteDefinitions.Length ? collection.spriteDefinitions[_spriteId] : null;

    public tk2dSpriteDefinition GetCurrentSpriteDef() => CurrentSprite;
    public int GetSpriteIdByName(string name) => collection != null ? collection.GetSpriteIdByName(name) : 0;

    public void SetSprite(int newSpriteId) => spriteId = newSpriteId;
    public bool SetSprite(string spriteName)
    {
        int id = collection != null ? collection.GetSpriteIdByName(spriteName, -1) : -1;
        if (id == -1) { Debug.LogError("SetSprite - Sprite not found in collection: " + spriteName); return false; }
        spriteId = id;
        return true;
    }
    public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId) { collection = newCollection; spriteId = newSpriteId; Build(); }
    public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName) { collection = newCollection; return SetSprite(spriteName); }

    public Bounds GetBounds() => CurrentSprite?.GetBounds() ?? new Bounds(Vector3.zero, Vector3.zero);
    public Bounds GetUntrimmedBounds() => CurrentSprite?.GetUntrimmedBounds() ?? new Bounds(Vector3.zero, Vector3.zero);

    public virtual void Build() => SpriteChanged?.Invoke(this);
    public void ForceBuild() => Build();
}
