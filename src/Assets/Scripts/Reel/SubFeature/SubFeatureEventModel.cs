/*
 * Declares serializable UnityEvent types that carry a sprite, or arrays of symbols, game objects
 * or reels, so the presenters can expose them in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Reel.SubFeature
{
    [System.Serializable]
    public class SpriteEvent : UnityEvent<Sprite> { }
    [System.Serializable]
    public class SymbolObjectsEvent : UnityEvent<ReelObjectSymbol[]> { }
    [System.Serializable]
    public class GameObjectsEvent : UnityEvent<GameObject[]> { }
    [System.Serializable]
    public class ReelObjectsEvent : UnityEvent<ReelObject[]> { }
}
