/*
 * Controls one spawned icon: it sets the sprite from a symbol id, plays named Animator states for
 * idle and for the drop effect, and destroys its own GameObject.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
public class Room5700IconController : MonoBehaviour
{
    public Sprite[] symbolImages;
    public SpriteRenderer iconSprite;
    private string idle = "IconIdle";
    private string drop = "DropEffect";

    // Use this for initialization
    void Start()
    {

    }

    public void PlayDropEffect()
    {
        // Needs an Animator on the same GameObject with a state whose name is held in drop.
        GetComponent<Animator>().Play(drop);
    }

    public void DestroyObject()
    {
        Destroy(this.gameObject);
    }

    public void PlayIdle()
    {
        GetComponent<Animator>().Play(idle);
    }

    public void SetSymbol(int icon)
    {
        iconSprite.sprite = DefineSymbol(icon);
    }

    /// <summary>
    /// Maps ids to fixed slots in symbolImages: 201-204 go to 0-3, 101-104 to 4-7, 1 to 8 and 5 to
    /// 9. The array therefore needs ten entries in that order.
    /// </summary>
    Sprite DefineSymbol(int icon)
    {
        Sprite iconSymbol = null;

        switch (icon)
        {
            case 201:
                iconSymbol = symbolImages[0];
                break;
            case 202:
                iconSymbol = symbolImages[1];
                break;
            case 203:
                iconSymbol = symbolImages[2];
                break;
            case 204:
                iconSymbol = symbolImages[3];
                break;
            case 101:
                iconSymbol = symbolImages[4];
                break;
            case 102:
                iconSymbol = symbolImages[5];
                break;
            case 103:
                iconSymbol = symbolImages[6];
                break;
            case 104:
                iconSymbol = symbolImages[7];
                break;
            case 1:
                iconSymbol = symbolImages[8];
                break;
            case 5:
                iconSymbol = symbolImages[9];
                break;
            default:
                // An unknown id logs a warning, and the sprite is cleared because null is
                // assigned.
                Debug.LogWarning("Wrong Icon Set: " + icon);
                iconSymbol = null;
                break;
        }

        return iconSymbol;
    }
}
}
