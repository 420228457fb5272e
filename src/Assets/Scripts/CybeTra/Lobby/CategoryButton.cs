/*
 * Pairs a category button with two sub-objects and toggles them: Active shows index 1 and hides 0,
 * Inactive does the reverse.
 */
using UnityEngine;

namespace CybeTra.Lobby{
    [System.Serializable]
    public class CategoryButton : PropertyAttribute {

        public GameObject button;
        public GameObject[] subButton;
        public void Active(){
            subButton[0].SetActive(false);
            subButton[1].SetActive(true);
        }
        public void Inactive(){
            subButton[0].SetActive(true);
            subButton[1].SetActive(false);
        }
    }
}
