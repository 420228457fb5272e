/*
 * Portrait top bar that shows the player's name and balance and a slide-down menu with home,
 * view-switch, info and settings buttons. isShow tracks whether the menu is open. DropDownSelected
 * flips it, moving dropDownObj between local y 0 and -280 over half a second with a matching
 * animator clip. Each menu action opens its panel or view, plays its own sound, and then calls
 * HideDropDownContent, so the menu closes after any choice.
 */
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_TopView : MonoBehaviour
    {
        [Header("Camera Content")]
        [SerializeField]
        private GameObject[] cameras;
        [SerializeField]
        private GraphicRaycaster[] raycasters;
        private int display = 1;
        [Header("Drop Down Content")]
        [SerializeField]
        private GameObject dropDownCloseButton;
        [SerializeField]
        private GameObject dropDownButton;
        [SerializeField]
        private GameObject dropDownObj;
        [SerializeField]
        private Animator dropDownAnimator;
        /// <summary>
        /// True while the menu is slid down. HideDropDownContent clears it unconditionally, so
        /// closing an already closed menu still replays the end clip and sound.
        /// </summary>
        private bool isShow;
        [Header("Button Content")]
        [SerializeField]
        private GameObject homeButton;
        [SerializeField]
        private GameObject resolutionButton;
        [SerializeField]
        private GameObject infoButton;
        [SerializeField]
        private GameObject settingsButton;
        [Header("Game Info Content")]
        [SerializeField]
        private Portrait_TopInfoView topInfoView;
        [Header("Info Content")]
        [SerializeField]
        private GameObject playerNameObj;
        [SerializeField]
        private GameObject playerBalanceObj;
        [SerializeField]
        private Portrait_LeaveView leaveView;
        [SerializeField]
        private Portrait_SettingView settingView;

        private void Awake()
        {
            dropDownCloseButton.GetComponent<Button>().onClick.AddListener(HideDropDownContent);
            dropDownButton.GetComponent<Button>().onClick.AddListener(DropDownSelected);
            homeButton.GetComponent<Button>().onClick.AddListener(HomeSelected);
            resolutionButton.GetComponent<Button>().onClick.AddListener(SwitchResolution);
            infoButton.GetComponent<Button>().onClick.AddListener(ShowInfo);
            settingsButton.GetComponent<Button>().onClick.AddListener(SettingSelected);
            // On the Windows and macOS standalone players the view-switch button is hidden.
            // SwitchResolution can then run only through a direct call, since it is public.
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                resolutionButton.SetActive(false);
            }
        }

        /// <summary>
        /// Switches from the portrait view to the landscape view. It turns off every camera object
        /// and raycaster, then turns on only index 0 of each array, so exactly one canvas takes
        /// input. Both arrays must be non-empty. The order matters: enabling index 0 before the
        /// loops would switch it off again.
        /// </summary>
        public void SwitchResolution()
        {
            foreach (GameObject button in cameras)
            {
                button.SetActive(false);
            }
            foreach (GraphicRaycaster ray in raycasters)
            {
                ray.enabled = false;
            }
            cameras[0].SetActive(true);
            raycasters[0].enabled = true;
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            Baccarat_SfxController soundController = FindObjectOfType<Baccarat_SfxController>();
            soundController.PlayChangeViewBtn();
            // Records the orientation on the sound controller, which other code can read.
            soundController.landscape = true;
            // Closing the menu also plays its empty-button sound right after the change-view
            // sound.
            HideDropDownContent();
        }

        private void DropDownSelected()
        {
            if (isShow)
            {
                isShow = false;
                dropDownCloseButton.SetActive(false);
                dropDownAnimator.Play("PortraitTopEndAnimation");
                // Local (0, 0) is the closed position; the open position is (0, -280) in the else
                // branch.
                LeanTween.moveLocal(dropDownObj, new Vector2(0, 0), 0.5f);
                FindObjectOfType<Baccarat_SfxController>().PlayEmptyBtn();
            }
            else
            {
                isShow = true;
                dropDownAnimator.Play("PortraitTopStartAnimation");
                LeanTween.moveLocal(dropDownObj, new Vector2(0, -280), 0.5f);
                FindObjectOfType<Baccarat_SfxController>().PlayPopUp();
                dropDownCloseButton.SetActive(true);
            }
        }

        private void HideDropDownContent()
        {
            // The close button only needs to exist while the menu is open, so it is hidden first.
            dropDownCloseButton.SetActive(false);
            isShow = false;
            dropDownAnimator.Play("PortraitTopEndAnimation");
            LeanTween.moveLocal(dropDownObj, new Vector2(0, 0), 0.5f);
            FindObjectOfType<Baccarat_SfxController>().PlayEmptyBtn();
        }

        public void InsertInfo(string playerName, double credit)
        {
            playerNameObj.GetComponent<Text>().text = playerName;
            // double.ToString uses the current culture's default format, for example 1500.5
            // becomes "1500.5", with no thousands separators and no fixed decimal places.
            playerBalanceObj.GetComponent<Text>().text = credit.ToString();
        }

        public void UpdateBalance(double credit)
        {
            playerBalanceObj.GetComponent<Text>().text = credit.ToString();
        }

        public void ShowInfo()
        {
            topInfoView.Show();
            FindObjectOfType<Baccarat_SfxController>().PlayInfoBtn();
            // The menu closes after the info view opens; the settings and home actions use the
            // same order.
            HideDropDownContent();
        }

        public void HomeSelected()
        {
            leaveView.Show();
            FindObjectOfType<Baccarat_SfxController>().PlayLobbyBtn();
            HideDropDownContent();
        }

        public void SettingSelected()
        {
            settingView.Show();
            FindObjectOfType<Baccarat_SfxController>().PlaySettingBtn();
            HideDropDownContent();
        }
    }
}
