/*
 * Wires the bottom option panel's buttons. An arrow slides the panel in and out, and paired on/off
 * icons switch sound effects and music through GameImpl. Further buttons open the paytable, leave
 * the room or toggle auto-fire for the local player's gun. Each volume handler writes the value to
 * GameImpl, swaps which icon of its pair is active and lets the matching audio controller re-read
 * the setting. Showing the panel re-syncs every icon from GameImpl's stored volumes, so the icons
 * match settings changed elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish
{
    public class Fish_BottomFeaturesController : MonoBehaviour
    {
        [Header("Option Content")]
        [SerializeField]
        private GameObject optionContent;
        [SerializeField]
        private GameObject arrowObj;
        [SerializeField]
        private GameObject homeObj;
        [SerializeField]
        private GameObject soundOnObj;
        [SerializeField]
        private GameObject soundOffObj;
        [SerializeField]
        private GameObject bgmOnObj;
        [SerializeField]
        private GameObject bgmOffObj;
        [SerializeField]
        private GameObject infoObj;
        [SerializeField]
        private GameObject autoObj;

        /// <summary>
        /// Pool view found once in Awake; AutoShoot uses it to reach the local player's gun.
        /// </summary>
        private PoolView pv;

        /// <summary>
        /// Id of the running slide tween, kept so a new show or a hide can cancel it first.
        /// </summary>
        private int tweenId;
        /// <summary>
        /// True while the panel is open; ArrowCondition flips it on each click.
        /// </summary>
        private bool optionCondition;

        [SerializeField]
        private Fish_PaytableView paytableView;

        private void Awake()
        {
            pv = FindObjectOfType<PoolView>();
            arrowObj.GetComponent<Button>().onClick.AddListener(ArrowCondition);
            homeObj.GetComponent<Button>().onClick.AddListener(LeaveRoom);
            // Each icon's button applies the opposite state: the visible on icon turns the setting
            // off and swaps itself for the off icon, and the off icon does the reverse.
            soundOnObj.GetComponent<Button>().onClick.AddListener(SoundOff);
            soundOffObj.GetComponent<Button>().onClick.AddListener(SoundOn);
            bgmOnObj.GetComponent<Button>().onClick.AddListener(BgmOff);
            bgmOffObj.GetComponent<Button>().onClick.AddListener(BgmOn);
            infoObj.GetComponent<Button>().onClick.AddListener(paytableView.ShowPaytable);
            autoObj.GetComponent<Button>().onClick.AddListener(AutoShoot);
        }

        private void SoundOn()
        {
            FindObjectOfType<GameImpl>().SetSfxValume(1);
            soundOnObj.SetActive(true);
            soundOffObj.SetActive(false);

            FishSfxController sfxController = FindObjectOfType<FishSfxController>();
            if (sfxController != null)
            {
                sfxController.CheckSfxStatus();
            }
        }

        private void SoundOff()
        {
            FindObjectOfType<GameImpl>().SetSfxValume(0);
            soundOnObj.SetActive(false);
            soundOffObj.SetActive(true);
            FishSfxController sfxController = FindObjectOfType<FishSfxController>();
            if (sfxController != null)
            {
                sfxController.CheckSfxStatus();
            }
        }

        private void BgmOn()
        {
            FindObjectOfType<GameImpl>().SetMusicValume(1);
            bgmOnObj.SetActive(true);
            bgmOffObj.SetActive(false);

            FishMusicController sfxController = FindObjectOfType<FishMusicController>();
            if (sfxController != null)
            {
                sfxController.CheckMusicStatus();
            }
        }

        private void BgmOff()
        {
            FindObjectOfType<GameImpl>().SetMusicValume(0);
            bgmOnObj.SetActive(false);
            bgmOffObj.SetActive(true);
            FishMusicController sfxController = FindObjectOfType<FishMusicController>();
            if (sfxController != null)
            {
                sfxController.CheckMusicStatus();
            }
        }

        private void ArrowCondition()
        {
            if (!optionCondition)
            {
                optionCondition = true;
                ShowOptionContent();
            }
            else
            {
                optionCondition = false;
                HideOptionContent();
            }
        }

        private void ShowOptionContent()
        {
            // The arrow faces one way while open and is mirrored on X when closed.
            arrowObj.transform.localScale = new Vector3(1, 1, 1);
            LeanTween.cancel(tweenId);
            // Resets to x 60 before the 0.5 second slide to -60, so a half-finished earlier tween
            // never shifts the starting point.
            optionContent.transform.localPosition = new Vector3(60, 0, 0);
            tweenId = LeanTween.moveLocalX(optionContent, -60, 0.5f).id;

            var game = FindObjectOfType<GameImpl>();
            // Volumes are truncated to int, so only a full 1 counts as on; a volume of 0.5 shows
            // the off icon.
            if ((int)game.sfxVolume == 1)
            {
                soundOnObj.SetActive(true);
                soundOffObj.SetActive(false);
            }
            else
            {
                soundOnObj.SetActive(false);
                soundOffObj.SetActive(true);
            }

            if ((int)game.musicVolume == 1)
            {
                Debug.Log((int)game.musicVolume);
                bgmOnObj.SetActive(true);
                bgmOffObj.SetActive(false);
            }
            else
            {
                bgmOnObj.SetActive(false);
                bgmOffObj.SetActive(true);
            }
        }

        private void HideOptionContent()
        {
            LeanTween.cancel(tweenId);
            arrowObj.transform.localScale = new Vector3(-1, 1, 1);
            // Hiding snaps straight back to x 60 with no animation.
            optionContent.transform.localPosition = new Vector3(60, 0, 0);
        }

        private void LeaveRoom()
        {
            // Player data is cleaned up before GameImpl leaves the room.
            FindObjectOfType<FishDataManager>().CleanUp();
            FindObjectOfType<GameImpl>().BackToOneS();
        }

        private void AutoShoot()
        {
            // Auto-fire toggles only when the local player has a gun view.
            if (pv.GetGunView(pv.ThisPlayerId) != null)
            {
                pv.GetGunView(pv.ThisPlayerId).ToggleAutoShot();
            }
        }
    }
}
