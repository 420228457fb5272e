// Stand-in for the 2D Toolkit plug-in's tk2dBaseSprite: a sprite that keeps its collection, sprite id, colour,
// scale and sorting order; nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] tk2dSpriteCollectionData collection;
    [SerializeField] int _spriteId;
    [SerializeField] Color _color = Color.white;
    [SerializeField] Vector3 _scale = Vector3.one;
    [SerializeField] int _sortingOrder;

    public tk2dSpriteCollectionData Collection { get => collection; set => collection = value; }
    public int spriteId { get => _spriteId; set => _spriteId = value; }
    public Color color { get => _color; set => _color = value; }
    public Vector3 scale { get => _scale; set => _scale = value; }
    /// <summary>
    /// SortingOrder is only stored here, whereas the plug-in's sprite also hands it to its
    /// renderer's sorting order.
    /// </summary>
    public int SortingOrder { get => _sortingOrder; set => _sortingOrder = value; }

    public tk2dSpriteDefinition CurrentSprite =>
        collection != null && _spriteId >= 0 && _spriteId < collection.spriteDefinitions.Length ? collection.spriteDefinitions[_spriteId] : null;
    public tk2dSpriteDefinition GetCurrentSpriteDef() => CurrentSprite;

    public void SetSprite(int newSpriteId) => _spriteId = newSpriteId;
    public bool SetSprite(string spriteName)
    {
        int id = collection != null ? collection.GetSpriteIdByName(spriteName, -1) : -1;
        if (id == -1) { Debug.LogError("SetSprite - Sprite not found in collection: " + spriteName); return false; }
        _spriteId = id;
        return true;
    }
    public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId) { collection = newCollection; _spriteId = newSpriteId; }
    public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName) { collection = newCollection; return SetSprite(spriteName); }
}
