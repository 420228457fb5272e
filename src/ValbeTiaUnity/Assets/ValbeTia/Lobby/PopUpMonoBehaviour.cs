/*
 * Base for lobby pop-ups that show and hide by changing a CanvasGroup's alpha, interactivity and
 * raycast blocking, not by deactivating the GameObject. The trigger button toggles isOpened. While
 * open, an optional dim background button is also wired to ToggleView so a tap on it closes the
 * pop-up, and it is unwired on close. Subclasses override OnVisible to react to each visibility
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Lobby
{
    [RequireComponent(typeof(CanvasGroup))]
    public class PopUpMonoBehaviour : MonoBehaviour
    {
        [Header("Base Trigger Button")]
        [SerializeField]
        protected Button btnTrigger;
        [SerializeField]
        protected GameObject clickableDimBackground;

        private CanvasGroup canvasGroup;
        public CanvasGroup PopUpCanvasGroup { get { return canvasGroup; } }

        protected bool isOpened;
        protected virtual void Start()
        {
            // canvasGroup is assigned only here, so SetViewClickable needs Start to have run
            // first.
            canvasGroup = GetComponent<CanvasGroup>();
        }

        protected virtual void OnEnable()
        {
            btnTrigger.onClick.AddListener(ToggleView);
        }

        protected virtual void OnDisable()
        {
            btnTrigger.onClick.RemoveListener(ToggleView);
        }

        protected virtual void ToggleView()
        {
            isOpened = !isOpened;
            SetViewClickable(isOpened);
            if (clickableDimBackground != null && clickableDimBackground.GetComponent<Button>() != null)
            {
                Button dimButton = clickableDimBackground.GetComponent<Button>();
                if (isOpened)
                {
                    dimButton.onClick.AddListener(ToggleView);
                }
                else
                {
                    dimButton.onClick.RemoveListener(ToggleView);
                }
            }              
        }

        protected void SetViewClickable(bool isClickable)
        {
            canvasGroup.alpha = isClickable ? 1 : 0;
            canvasGroup.interactable = isClickable;
            canvasGroup.blocksRaycasts = isClickable;
            OnVisible(isClickable);
        }

        protected virtual void OnVisible(bool isVisible)
        {

        }
    }

}
