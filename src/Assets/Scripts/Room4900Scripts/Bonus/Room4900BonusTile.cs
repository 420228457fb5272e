/*
 * A pickable bonus tile whose button can be locked, reset or revealed. Revealing hides the button
 * image, plays the animator state named after animType, shows the given sprite in the content
 * image and disables the button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine
{
    public class Room4900BonusTile : MonoBehaviour
    {

        [SerializeField] private GameObject content;
        [SerializeField] private Button button;
        [SerializeField] private AnimationType animType;
        private Animator animator;

        private enum AnimationType
        {
            top,
            mid,
            bottom
        }

        public Button TileButton { get { return button; } }

        void Awake()
        {

            animator = GetComponent<Animator>();

        }

        public void Reveal(Sprite sprite)
        {
            button.image.CrossFadeAlpha(0, 0.01f, true);
            // The enum member's text (top, mid or bottom) is the state name, so the Animator needs
            // states with those names.
            animator.Play(animType.ToString());
            content.GetComponent<Image>().sprite = sprite;
            button.interactable = false;
        }

        public void Reset()
        {
            button.image.CrossFadeAlpha(1, 0.01f, true);
            button.interactable = true;
        }

        public void Lock()
        {
            button.interactable = false;
        }
    }
}
