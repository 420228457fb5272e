/*
 * Turns the assigned obj on while the pointer is over this UI element and off when the pointer
 * leaves; obj must be assigned or either event throws.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CybeTra.Game
{
    public class ButtonOverView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {

        public GameObject obj;
        public void OnPointerEnter(PointerEventData pointerEventData)
        {
            obj.SetActive(true);
        }
        public void OnPointerExit(PointerEventData pointerEventData)
        {
            obj.SetActive(false);
        }

    }
}
