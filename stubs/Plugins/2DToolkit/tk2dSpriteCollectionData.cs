// Stand-in for the 2D Toolkit plug-in's tk2dSpriteCollectionData: the sprites of a collection, looked up by name.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

    public int GetSpriteIdByName(string name) => GetSpriteIdByName(name, 0);
    public int GetSpriteIdByName(string name, int defaultValue)
    {
        for (int i = 0; i < spriteDefinitions.Length; i++)
            if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name) return i;
        return defaultValue;
    }
}
