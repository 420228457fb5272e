/*
 * Drives the feature sequences for three god characters that share one panel. Each Play*Animation
 * coroutine shows the panel and the trigger, waits for the shared entrance, then plays that god's
 * appear and armature animations. It then hides the god and reveals that god's feature object.
 * Per-cell and per-reel methods light individual reel objects, and the CleanUp* methods reset
 * them. In the third sequence, Update swaps symbol sprites every frame while isSpin is true, until
 * ShouFeatureAnimation stops it on a chosen symbol. Timing comes from coroutine waits and
 * LeanTween delayed calls, and every sound goes through the room audio manager found at Start.
 */
using System.Collections;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Game
{
    public class Room4500FeatureAnimation : MonoBehaviour
    {
        [SerializeField] private GameObject featurePanel;
        [SerializeField] private GameObject godFeatureTrigger;
        [SerializeField] private GameObject bgObject;

        [Header("Fu Panel")] [SerializeField] private GameObject[] reel_fu;
        public GameObject fuObject;
        [SerializeField] private UnityArmatureComponent uac_fu;
        [SerializeField] private GameObject feature_fu;

        [Header("Lu Panel")] public GameObject luObject;
        [SerializeField] private GameObject[] reel_lu;
        [SerializeField] private UnityArmatureComponent uac_lu;
        [SerializeField] private GameObject feature_lu;

        [Header("Shou Panel")] public GameObject shouObject;
        [SerializeField] private Sprite[] symbolsSprite;
        [SerializeField] private GameObject feature_shou;
        [SerializeField] private GameObject spinEffect;
        [SerializeField] private Image symbolImage;
        [SerializeField] private UnityArmatureComponent uac_shou;
        /// <summary>
        /// Running index into symbolsSprite during the spin. PlayShouAnimation resets it to 0 and
        /// Update pre-increments it, so the first spun frame shows sprite 1, not sprite 0.
        /// </summary>
        private int currentIndex = 0;
        /// <summary>
        /// While true, Update replaces symbolImage's sprite every frame. PlayShouAnimation sets it,
        /// and ShouFeatureAnimation and CleanUpShou clear it.
        /// </summary>
        [SerializeField] private bool isSpin = false;

        /// <summary>
        /// Delay between the shared god-appear sound and the specific god's entrance, used by all
        /// three Play*Animation coroutines.
        /// </summary>
        private float waitGodAppearTime = 2.1f;
        List<GameObject> wildObj = new List<GameObject>();
        private Room4500AudioManager audioManager;

        private void Start()
        {
            // Every sound call in this class goes through this reference, so a
            // Room4500AudioManager must be in the scene when Start runs.
            audioManager = FindObjectOfType<Room4500AudioManager>();
            // Hides every panel and resets the reel objects, so no feature shows until a Play*
            // coroutine runs.
            CleanUp();
        }

        /// <summary>
        /// Coroutine lasting about 4.6 seconds (2.1 + 2 + 0.5). A caller yielding on it resumes
        /// after the particle sound starts, while the god keeps hiding until 1 second after its
        /// disappear animation began.
        /// </summary>
        public IEnumerator PlayFuAnimation()
        {
            audioManager.PlaySfx(audioManager.allGodAppearSfx);

            EnableFeaturePanel();
            ActivateTriggerGod();

            yield return new WaitForSeconds(waitGodAppearTime);
            audioManager.PlaySfx(audioManager.fuAppear);
            // Removing the trigger leaves bgObject active, because ActivateTriggerGod turns it on
            // in both cases.
            ActivateTriggerGod(false);

            fuObject.SetActive(true);
            EnableAppearAnimation(fuObject);

            uac_fu.animation.Play("start");

            yield return new WaitForSeconds(2f);
            EnableDisappearAnimation(fuObject);

            feature_fu.SetActive(true);

            yield return new WaitForSeconds(0.5f);
            audioManager.PlaySfx(audioManager.fuParticle);
        }

        /// <summary>
        /// Activates the row-th child of reel col. Both values must be within reel_fu and that
        /// reel's children, or Unity throws.
        /// </summary>
        public void Fu_FeatureSymbol(int col, int row)
        {
            reel_fu[col].transform.GetChild(row).gameObject.SetActive(true);
        }

        /// <summary>
        /// Assumes each reel_fu entry has at least three children, one per row, because the row
        /// count is fixed at 3 rather than read from childCount.
        /// </summary>
        public void CleanUpFu()
        {
            for (int i = 0; i < reel_fu.Length; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    reel_fu[i].transform.GetChild(j).gameObject.SetActive(false);
                }
            }
        }

        public IEnumerator PlayLuAnimation()
        {
            audioManager.PlaySfx(audioManager.allGodAppearSfx);

            EnableFeaturePanel();
            ActivateTriggerGod();

            yield return new WaitForSeconds(waitGodAppearTime);
            audioManager.PlaySfx(audioManager.luAppear);
            ActivateTriggerGod(false);

            luObject.SetActive(true);
            EnableAppearAnimation(luObject);

            // The second argument is the play count, so the entrance plays once.
            uac_lu.animation.Play("start", 1);

            yield return new WaitForSeconds(2f);
            EnableDisappearAnimation(luObject);
            feature_lu.SetActive(true);

            yield return new WaitForSeconds(0.5f);
            audioManager.PlaySfx(audioManager.luOpenScroll);
        }

        /// <summary>
        /// About 2 seconds for one reel: it opens the scroll, turns on three stacked wilds after
        /// 1.5 s, then stops the scroll 0.5 s later. Children are found by name, so a missing
        /// lu_scroll, OpenParticle or WildSym child throws.
        /// </summary>
        public IEnumerator Lu_FeatureAnimation(int index)
        {
            reel_lu[index].SetActive(true);
            var scroll = reel_lu[index].transform.Find("lu_scroll").GetComponent<UnityArmatureComponent>();
            // Stopping first restarts the open animation from its beginning, even if this reel was
            // opened before.
            scroll.animation.Stop();
            scroll.animation.Play("scroll_open", 1);
            reel_lu[index].transform.Find("OpenParticle").gameObject.SetActive(true);

            yield return new WaitForSeconds(1.5f);
            audioManager.PlaySfx(audioManager.luWildStack);
            reel_lu[index].transform.Find("WildSym3").gameObject.SetActive(true);
            reel_lu[index].transform.Find("WildSym2").gameObject.SetActive(true);
            reel_lu[index].transform.Find("WildSym1").gameObject.SetActive(true);

            yield return new WaitForSeconds(0.5f);
            scroll.animation.Stop();
        }

        /// <summary>
        /// The wilds and the particle are turned off one by one because deactivating the parent
        /// only hides them. Otherwise their own active state would come back the next time the reel
        /// is activated.
        /// </summary>
        public void CleanUpLu()
        {
            for (int i = 0; i < reel_lu.Length; i++)
            {
                reel_lu[i].transform.Find("WildSym3").gameObject.SetActive(false);
                reel_lu[i].transform.Find("WildSym2").gameObject.SetActive(false);
                reel_lu[i].transform.Find("WildSym1").gameObject.SetActive(false);
                reel_lu[i].SetActive(false);
                reel_lu[i].transform.Find("OpenParticle").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// featureSymbol passes unchanged to ShouFeatureAnimation after a 2-second spin, so the
        /// image cycles for that time and then lands on the mapped sprite.
        /// </summary>
        public IEnumerator PlayShouAnimation(int featureSymbol)
        {
            EnableFeaturePanel();
            ActivateTriggerGod();

            audioManager.PlaySfx(audioManager.allGodAppearSfx);
            yield return new WaitForSeconds(waitGodAppearTime);
            audioManager.PlaySfx(audioManager.shouAppear);
            ActivateTriggerGod(false);

            shouObject.SetActive(true);
            EnableAppearAnimation(shouObject);

            uac_shou.animation.Play("start");

            yield return new WaitForSeconds(1.5f);
            uac_shou.animation.Play("loop");

            yield return new WaitForSeconds(0.5f);
            feature_shou.SetActive(true);
            audioManager.PlaySfx(audioManager.shouSymRunning, null, true);
            // Restarts the sprite cycle from the start and hands control to Update until
            // ShouFeatureAnimation clears isSpin.
            currentIndex = 0;
            isSpin = true;
            DisplaySymbolImage();

            yield return new WaitForSeconds(2f);
            ShouFeatureAnimation(featureSymbol);

            yield return new WaitForSeconds(1f);
            EnableDisappearAnimation(shouObject);
            uac_shou.animation.Stop();
        }

        /// <summary>
        /// Shows or hides symbolImage by scaling it to 1 or 0 rather than deactivating it, so the
        /// object stays active.
        /// </summary>
        private void DisplaySymbolImage(bool isDisplay = true)
        {
            if (isDisplay)
            {
                symbolImage.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
            {
                symbolImage.transform.localScale = new Vector3(0f, 0f, 0f);
            }
        }

        void Update()
        {
            if (isSpin)
            {
                // Pre-increment then modulo wraps the index: with 11 sprites and currentIndex 10,
                // the next frame shows sprite 11 % 11 = 0. The sprite changes once per frame, so
                // the spin speed follows the frame rate.
                symbolImage.overrideSprite = symbolsSprite[++currentIndex % symbolsSprite.Length];
            }
        }

        /// <summary>
        /// Stops the spin, maps the symbol code to a sprite index, shows that sprite and starts the
        /// reveal animation, with a second sound half a second later.
        /// </summary>
        public void ShouFeatureAnimation(int symbol)
        {
            isSpin = false;

            // Stops the running sound started in PlayShouAnimation before the reveal sound plays.
            audioManager.StopAudioSourceSFX();

            int index = 0;
            spinEffect.SetActive(true);
            // Codes 101–106 map to indices 0–5 and codes 201–205 to 6–10, so symbolsSprite needs
            // at least 11 entries. Any other code leaves index at 0.
            switch (symbol)
            {
                case 101:
                    index = 0;
                    break;
                case 102:
                    index = 1;
                    break;
                case 103:
                    index = 2;
                    break;
                case 104:
                    index = 3;
                    break;
                case 105:
                    index = 4;
                    break;
                case 106:
                    index = 5;

                    break;
                case 201:
                    index = 6;
                    break;
                case 202:
                    index = 7;
                    break;
                case 203:
                    index = 8;
                    break;
                case 204:
                    index = 9;
                    break;
                case 205:
                    index = 10;
                    break;
            }

            symbolImage.overrideSprite = symbolsSprite[index];
            audioManager.PlaySfx(audioManager.shouSymGiven);
            feature_shou.GetComponent<Animator>().Play("ShouFeatureAnimate");

            LeanTween.delayedCall(gameObject, 0.5f, () => { audioManager.PlaySfx(audioManager.shouSymAnimate); });

            // Hides the background that ActivateTriggerGod left on during the entrance.
            bgObject.SetActive(false);
        }

        /// <summary>
        /// Clears isSpin so Update stops writing sprites, returns the Animator to idle and shrinks
        /// the image to zero.
        /// </summary>
        public void CleanUpShou()
        {
            isSpin = false;
            spinEffect.SetActive(false);
            feature_shou.GetComponent<Animator>().Play("ShouFeatureIdle");
            DisplaySymbolImage(false);
        }

        /// <summary>
        /// The same Animator state name is used for all three gods, so each god's Animator needs a
        /// FuAnimation state (and a FuDisappear state below).
        /// </summary>
        private void EnableAppearAnimation(GameObject godChar)
        {
            godChar.SetActive(true);
            godChar.GetComponent<Animator>().Play("FuAnimation");
        }

        private void EnableDisappearAnimation(GameObject godChar)
        {
            godChar.GetComponent<Animator>().Play("FuDisappear");
            // The delayed call is tied to this component's GameObject and deactivates the god
            // after 1 second, which gives the disappear animation time to play.
            LeanTween.delayedCall(gameObject, 1f, () => { godChar.SetActive(false); });
        }

        /// <summary>
        /// bgObject is activated whether enable is true or false, so turning the trigger off never
        /// hides the background.
        /// </summary>
        private void ActivateTriggerGod(bool enable = true)
        {
            bgObject.SetActive(true);

            godFeatureTrigger.SetActive(enable);
        }

        private void EnableFeaturePanel(bool enable = true)
        {
            featurePanel.SetActive(enable);
        }

        public void CleanUp()
        {
            CleanUpFu();
            CleanUpLu();
            CleanUpShou();
            // This call turns bgObject on, so the explicit bgObject.SetActive(false) must come
            // after it.
            ActivateTriggerGod(false);
            EnableFeaturePanel(false);
            bgObject.SetActive(false);
            fuObject.SetActive(false);
            shouObject.SetActive(false);
            luObject.SetActive(false);
            feature_fu.SetActive(false);
            feature_lu.SetActive(false);
            feature_shou.SetActive(false);
        }
    }
}
