/*
 * Mini score board with two tabs, big road and pearl road, plus a button that slides the board up
 * or down. Selecting a tab shows its content, disables its own button and makes its label fully
 * opaque, while the other tab's label drops to alpha 180. Start opens the big road tab. Each
 * expand press plays a sound and moves the board by a fixed 95 units.
 */
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_MiniScoreBoardView : MonoBehaviour
    {
        [SerializeField]
        GameObject miniScoreBoardContent, expandButton, bigRoadButton, pearlRoadButton,
           bigRoadContent, pearlRoadContent, extraRoadContent, bigRoadText, pearlRoadText;

        /// <summary>
        /// False at start, so the first press moves the board up.
        /// </summary>
        bool expand;
        Baccarat_SfxController sfxController;

        private void Awake()
        {
            sfxController = FindObjectOfType<Baccarat_SfxController>();
            expandButton.GetComponent<Button>().onClick.AddListener(ExpandSelected);
            bigRoadButton.GetComponent<Button>().onClick.AddListener(BigRoadSelected);
            pearlRoadButton.GetComponent<Button>().onClick.AddListener(PearlSelected);
        }

        private void Start()
        {
            // Runs after every Awake, so the listeners are already in place and the big road tab
            // becomes the default view.
            BigRoadSelected();
        }

        void BigRoadSelected()
        {
            bigRoadContent.SetActive(true);
            pearlRoadContent.SetActive(false);

            // Disabling the active tab's button keeps it from being reselected until the other tab
            // is chosen.
            bigRoadButton.GetComponent<Button>().interactable = false;
            pearlRoadButton.GetComponent<Button>().interactable = true;

            bigRoadText.GetComponent<Text>().color = new Color32(255,255,255,255);
            pearlRoadText.GetComponent<Text>().color = new Color32(255,255,255,180);
        }

        void PearlSelected()
        {
            bigRoadContent.SetActive(false);
            pearlRoadContent.SetActive(true);

            bigRoadButton.GetComponent<Button>().interactable = true;
            pearlRoadButton.GetComponent<Button>().interactable = false;

            pearlRoadText.GetComponent<Text>().color = new Color32(255,255,255,255);
            bigRoadText.GetComponent<Text>().color = new Color32(255,255,255,180);
        }

        void ExpandSelected()
        {
            if (expand)
            {
                sfxController.PlayRoadMapClose();
                expand = false;
                // Shifts relative to the current position, so an expand followed by a collapse
                // returns the board to where it began. The z value is reset to 0 each time.
                miniScoreBoardContent.transform.localPosition = new Vector3(miniScoreBoardContent.transform.localPosition.x, miniScoreBoardContent.transform.localPosition.y - 95f, 0f);
            }
            else
            {
                sfxController.PlayRoadMapOpen();
                expand = true;
                miniScoreBoardContent.transform.localPosition = new Vector3(miniScoreBoardContent.transform.localPosition.x, miniScoreBoardContent.transform.localPosition.y + 95f, 0f);
            }
        }
    }
}
