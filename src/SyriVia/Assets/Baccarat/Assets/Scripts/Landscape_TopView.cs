/*
 * Wires the in-game top bar. Home opens the leave confirmation, menu opens the menu view and plays
 * a button animation, and the more-tables button opens that view directly without a sound. Sound
 * effects come from a Baccarat_SfxController that is looked up in the scene on each click.
 */
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_TopView : MonoBehaviour
    {
        [Header("Button Content")]
        [SerializeField]
        private GameObject homeButton;

        [SerializeField]
        private GameObject menuButton;

        [SerializeField]
        private GameObject moreTableButton;

        [SerializeField]
        private Landscape_MenuView menuView;

        [SerializeField]
        private Landscape_LeaveView leaveView;

        [SerializeField]
        private Landscape_MoreTableView moreTableView;

        [SerializeField]
        private LoadingView loadingView;

        private GameImpl gameImpl;

        private void Awake() // Use for setup before all game loop
        {
            // Found once here with a scene search; in this class only FullSelected uses it.
            gameImpl = FindObjectOfType<GameImpl>();

            homeButton.GetComponent<Button>().onClick.AddListener(() => HomeSelected());

            menuButton.GetComponent<Button>().onClick.AddListener(() => MenuSelected());

            moreTableButton.GetComponent<Button>().onClick.AddListener(moreTableView.Show);
        }

        public void HomeSelected()
        {
            leaveView.Show();
            FindObjectOfType<Baccarat_SfxController>().PlayBackBtn();
        }

        public void MenuSelected()
        {
            menuView.Show();
            // Pairs with CloseMenuAnimation, which the code that closes the menu has to call so
            // the rewind clip plays.
            menuButton.GetComponent<Animator>().Play("InGameBackRunAnimation");
            FindObjectOfType<Baccarat_SfxController>().PlaySettingBtn();
        }

        public void CloseMenuAnimation()
        {
            menuButton.GetComponent<Animator>().Play("InGameBackRewindAnimation");
        }

        public void FullSelected()
        {
            gameImpl.SetFullScreen();
        }
    }
}
