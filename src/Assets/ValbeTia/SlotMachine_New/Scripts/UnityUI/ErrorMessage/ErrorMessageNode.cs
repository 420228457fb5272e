/*
 * Shows one error dialog. Setup fills the title and description, activates only the layout holder
 * matching the requested layout, wires that layout's buttons and plays the show transition. A
 * button press disables that layout's buttons and hides the exit mask. When the hide transition
 * completes, it reports this node and the pressed button's index through the callback stored by
 * Setup, so Setup has to run before any click.
 */
using UnityEngine;
using ValbeTia.Utils.UI;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.ErrorMessage
{
    public class ErrorMessageNode : MonoBehaviour
    {
        [System.Serializable]
        public class LayoutReference
        {
            public ErrorMessageLayout layout;
            public GameObject layoutHolder;
            public SelectableEventReactor[] buttons;
        }

        [SerializeField]
        private Text titleText;

        [SerializeField]
        private Text descriptionText;

        [SerializeField]
        private UITransitionHandler transitionHandler;

        [SerializeField]
        private GameObject exitMask;

        [SerializeField]
        private LayoutReference[] layoutReferences;

        private System.Action<ErrorMessageNode, int> nodeFinishedCallback;

        private LayoutReference targetedReference;

        public void Setup(string title, string description, string errorCode, ErrorMessageLayout layout, System.Action<ErrorMessageNode, int> nodeFinishedCallback)
        {
            this.nodeFinishedCallback = nodeFinishedCallback;
            if (titleText != null)
            {
                titleText.text = title;
            }

            string errorCodeString = "";
            // A non-empty code is wrapped in brackets, so "E42" becomes "( E42 )", and is placed
            // on its own line above the description.
            if (errorCode != "")
                errorCodeString = "( " + errorCode + " )";

            if (descriptionText != null)
            {
                string descriptionString = "";
                if (errorCodeString != "")
                    descriptionString += errorCodeString + "\n";

                descriptionString += description;
                descriptionText.text = descriptionString;
            }

            for (int i = 0; i < layoutReferences.Length; i++)
            {
                var reference = layoutReferences[i];
                if (reference.layout == layout)
                {
                    // Kept so that ButtonClicked later disables the buttons of this same layout.
                    targetedReference = reference;
                    reference.layoutHolder.SetActive(true);
                    for (int j = 0; j < reference.buttons.Length; j++)
                    {
                        // A fresh copy per iteration so each delegate captures its own index
                        // rather than the shared loop variable.
                        int index = j;
                        reference.buttons[j].RegisterEventCallback(SelectableEventReactor.EventType.OnPointerUp, delegate (SelectableEventReactor parameter, object[] parameters) { ButtonClicked(index); });
                    }

                }
                else
                {
                    reference.layoutHolder.SetActive(false);
                }
            }
            exitMask.SetActive(true);
            transitionHandler.Show();
        }

        

        private void ButtonClicked(int index)
        {
            // Disabling the buttons stops a second press from firing the callback again while the
            // hide transition runs.
            for (int i = 0; i < targetedReference.buttons.Length; i++)
            {
                targetedReference.buttons[i].interactable = false;
            }
            exitMask.SetActive(false);
            transitionHandler.Hide(delegate
            {
                nodeFinishedCallback(this, index);
            });
        }
    }
}
