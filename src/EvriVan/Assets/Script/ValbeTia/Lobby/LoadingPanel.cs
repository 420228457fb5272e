/*
 * Drives a loading overlay with two child views, a process view and a yes/no confirmation view,
 * whose texts are set apart from showing them. ShowPanel only turns on the root, so a caller also
 * shows the child view it needs. HidePanel turns off both children before the root, so the next
 * ShowPanel starts with neither child visible.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Lobby {
    public class LoadingPanel : MonoBehaviour
    {
        [SerializeField] private Text labelText;
        [SerializeField] private Text txtConfirmation;
        [SerializeField] private Text txtYes;
        [SerializeField] private Text txtNo;

        [SerializeField] GameObject processPanel;
        [SerializeField] GameObject confirmationPanel;

        public void SetupPanel(string labelTextString)
        {
            labelText.text = labelTextString;
        }

        public void SetupConfirmationPanel(string msgConfirm, string msgYes, string msgNo)
        {
            txtConfirmation.text = msgConfirm;
            txtYes.text = msgYes;
            txtNo.text = msgNo;
        }

        public void ShowPanel()
        {
            gameObject.SetActive(true);
        }

        public void ShowProcessPanel()
        {
            processPanel.SetActive(true);
        }

        public void ShowConfirmationPanel()
        {
            confirmationPanel.SetActive(true);
        }

        public void HidePanel()
        {
            confirmationPanel.SetActive(false);
            processPanel.SetActive(false);
            gameObject.SetActive(false);
        }
            
    }
}
