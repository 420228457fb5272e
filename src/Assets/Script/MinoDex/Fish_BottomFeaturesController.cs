/*
 * Drives the slide-out option bar at the bottom of the screen. Awake wires each button. Every
 * sound and music toggle writes the volume to GameImpl, swaps the paired on/off icons and
 * refreshes the audio controllers. The arrow slides the panel in and out with a cancellable tween.
 * Other buttons leave the room, open the paytable or ask the local player's gun view to change
 * weapon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish {
    public class Fish_BottomFeaturesController : MonoBehaviour {
        [Header("Option Content")]
        [SerializeField] private GameObject optionContent;
        [SerializeField] private GameObject arrowObj;
        [SerializeField] private GameObject homeObj;
        [SerializeField] private GameObject soundOnObj;
        [SerializeField] private GameObject soundOffObj;
        [SerializeField] private GameObject bgmOnObj;
        [SerializeField] private GameObject bgmOffObj;
        [SerializeField] private GameObject infoObj;
        [SerializeField] private GameObject autoObj;
        [SerializeField] private GameObject changeWeaponObj;

        /// <summary>
        /// Looked up once in Awake; ChangeWeapon reads the local player's gun view through it.
        /// </summary>
        private PoolView pv;

        /// <summary>
        /// Holds the running slide tween so that a new show or hide can cancel it before moving the
        /// panel.
        /// </summary>
        private int tweenId;

        /// <summary>
        /// True while the option panel is shown. ArrowCondition toggles on it.
        /// </summary>
        private bool optionCondition;

        [SerializeField]
        private Fish_PaytableView paytableView;

        public GameObject loadingObj;

        public Sprite[] autoSprite;

        /// <summary>
        /// Each "on" icon's button switches the setting off and each "off" icon's button switches
        /// it on, because only one of a pair is active at a time.
        /// </summary>
        private void Awake() {
            pv = FindObjectOfType<PoolView>();
            arrowObj.GetComponent<Button>().onClick.AddListener(ArrowCondition);
            homeObj.GetComponent<Button>().onClick.AddListener(LeaveRoom);

            soundOnObj.GetComponent<Button>().onClick.AddListener(SoundOff);
            soundOffObj.GetComponent<Button>().onClick.AddListener(SoundOn);

            bgmOnObj.GetComponent<Button>().onClick.AddListener(BgmOff);
            bgmOffObj.GetComponent<Button>().onClick.AddListener(BgmOn);

            infoObj.GetComponent<Button>().onClick.AddListener(ShowPaytable);
            autoObj.GetComponent<Button>().onClick.AddListener(AutoShoot);
            changeWeaponObj.GetComponent<Button>().onClick.AddListener(ChangeWeapon);
        }

        /// <summary>
        /// ArrowCondition toggles, so opening the paytable also slides the option panel in if it is
        /// hidden, or out if it is shown.
        /// </summary>
        private void ShowPaytable() {
            ArrowCondition();
            paytableView.ShowPaytable();
        }

        private void SoundOn() {
            FindObjectOfType<GameImpl>().SetSfxValume(1f);
            soundOnObj.SetActive(true);
            soundOffObj.SetActive(false);
            var sfxController = FindObjectOfType<FishSfxController>();
            if (sfxController != null) {
                sfxController.CheckSfxStatus();
                sfxController.PlayButton();
            }
        }

        private void SoundOff() {
            FindObjectOfType<GameImpl>().SetSfxValume(0);
            soundOnObj.SetActive(false);
            soundOffObj.SetActive(true);
            var sfxController = FindObjectOfType<FishSfxController>();
            if (sfxController != null) {
                sfxController.CheckSfxStatus();
                sfxController.PlayButton();
            }
        }

        /// <summary>
        /// Turning music on or off also sets the sound-effect volume, but it updates only the music
        /// icons. ShowOptionContent resyncs the sound icons from the volumes the next time the
        /// panel opens.
        /// </summary>
        private void BgmOn() {
            var gameImpl = FindObjectOfType<GameImpl>();
            gameImpl.SetMusicValume(1);
            gameImpl.SetSfxValume(1f);
            bgmOnObj.SetActive(true);
            bgmOffObj.SetActive(false);
            var fMusicCont = FindObjectOfType<FishMusicController>();
            var sfxController = FindObjectOfType<FishSfxController>();
            if (fMusicCont != null) {
                fMusicCont.CheckMusicStatus();
                sfxController.CheckSfxStatus();
                sfxController.PlayButton();
            }
        }

        private void BgmOff() {
            var gameImpl = FindObjectOfType<GameImpl>();
            gameImpl.SetMusicValume(0);
            gameImpl.SetSfxValume(0f);
            bgmOnObj.SetActive(false);
            bgmOffObj.SetActive(true);
            var fMusicCont = FindObjectOfType<FishMusicController>();
            var sfxController = FindObjectOfType<FishSfxController>();
            if (fMusicCont != null) {
                fMusicCont.CheckMusicStatus();
                sfxController.CheckSfxStatus();
                sfxController.PlayButton();
            }
        }

        private void ArrowCondition() {
            if (!optionCondition) {
                ShowOptionContent();
            }
            else {
                HideOptionContent();
            }
        }

        private void ShowOptionContent() {
            optionCondition = true;
            // The arrow's x scale is 1 while the panel is open and -1 while it is closed, which
            // mirrors the arrow image.
            arrowObj.transform.localScale = new Vector3(1f, 1f, 1f);
            LeanTween.cancel(tweenId);
            // The panel is reset to x 20 before each slide, so it always moves from 20 to -85 over
            // 0.5 seconds, even if the previous tween was cancelled midway.
            optionContent.transform.localPosition = new Vector3(20f, 0f, 0f);
            tweenId = LeanTween.moveLocalX(optionContent, -85f, 0.5f).id;

            var gameImpl = FindObjectOfType<GameImpl>();
            // The volume is truncated before comparing. A volume of 1 shows the on icon, while 0.5
            // truncates to 0 and shows the off icon.
            if ((int)gameImpl.sfxVolume == 1) {
                soundOnObj.SetActive(true);
                soundOffObj.SetActive(false);
            }
            else {
                soundOnObj.SetActive(false);
                soundOffObj.SetActive(true);
            }
            if ((int)gameImpl.musicVolume == 1) {
                Debug.Log((int)gameImpl.musicVolume);
                bgmOnObj.SetActive(true);
                bgmOffObj.SetActive(false);
            }
            else {
                bgmOnObj.SetActive(false);
                bgmOffObj.SetActive(true);
            }

            var sfxController = FindObjectOfType<FishSfxController>();
            if (sfxController != null) {
                sfxController.PlayButton();
            }
        }

        /// <summary>
        /// Public so other code can close the panel. Unlike showing, hiding snaps the panel back to
        /// x 20 with no tween.
        /// </summary>
        public void HideOptionContent() {
            optionCondition = false;
            LeanTween.cancel(tweenId);
            arrowObj.transform.localScale = new Vector3(-1f, 1f, 1f);
            optionContent.transform.localPosition = new Vector3(20f, 0f, 0f);

            var sfxController = FindObjectOfType<FishSfxController>();
            if (sfxController != null) {
                sfxController.PlayButton();
            }
        }

        /// <summary>
        /// The loading overlay is shown first, then the data manager is cleaned up, and only then
        /// does GameImpl.BackToOneS run.
        /// </summary>
        private void LeaveRoom() {
            if (loadingObj != null) {
                loadingObj.SetActive(true);
            }
            FindObjectOfType<FishDataManager>().CleanUp();
            FindObjectOfType<GameImpl>().BackToOneS();
        }

        private void AutoShoot() {
        }

        private void ChangeWeapon() {
            // Does nothing until the local player has a gun view, for example before they are
            // seated.
            if (pv.GetGunView(pv.ThisPlayerId) != null) {
                var sfxController = FindObjectOfType<FishSfxController>();
                if (sfxController != null) {
                    sfxController.PlayButton();
                }

                pv.GetGunView(pv.ThisPlayerId).ChangeWeapon();
            }
        }
    }
}
