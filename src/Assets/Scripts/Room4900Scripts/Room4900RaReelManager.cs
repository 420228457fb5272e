/*
 * Runs the per-reel effects for one reel of the room's respin feature: a light beam, a wild with
 * an eagle armature, a trail that flies to a respin counter, and a high-pay symbol mask.
 * AnimateTrailPos and StartMaskAnimation are timed coroutines built from the Active* toggles, and
 * they share the glow and lock state with them. The reel number fixes where the trail lands, and
 * isLocked reports whether this reel currently holds a wild.
 */
using System.Collections;
using DragonBones;
using ValbeTia.SlotMachine.Sound;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine
{
    public class Room4900RaReelManager : MonoBehaviour
    {

        private Vector3 defaultTrailPos = new Vector3(0, 0, 0);
        /// <summary>
        /// Kept when reelNumber is outside 1 to 5; DetermineDestination otherwise replaces it with
        /// z -1.
        /// </summary>
        private Vector3 trailDestination = new Vector3(2.83f, -1.3f, 0);

        public Sprite[] amountSprites;
        public Sprite highPay201;
        public Sprite highPay202;
        public Image[] maskImages;

        [SerializeField]
        private int reelNumber;
        [SerializeField]
        private bool isLocked = false;

        public GameObject maskHolderObject;
        public SpriteRenderer respinAmount;
        public UnityArmatureComponent eagleObject;
        public GameObject wildObject;
        public GameObject respinObject;
        public GameObject trailParentObject;
        public GameObject trailEffect;
        public GameObject reelGlow;
        public GameObject reelDarkBlue;

        private Room4900AudioManager audioManager;

        #region Unity Functions
        void Awake()
        {
            audioManager = Room4900AudioManager.FindObjectOfType<Room4900AudioManager>();
            isLocked = false;
            DetermineDestination();
            // Records the trail's scene position before anything moves it; Reset and
            // AnimateTrailPos return the trail here.
            defaultTrailPos = trailEffect.transform.localPosition;
            ActiveReelDarkBlue(false);
            ActiveReelGlow(false);
            ActiveWildObject(false);
            ResetMaskImage();
            Reset();
            ActiveRespinAmountObject(false);
        }
        void Start()
        {

        }

        #endregion
        #region Reel Functions
        void DetermineDestination()
        {
            // Destinations step about 0.58 units leftward in x per reel, from 2.83 for reel 1 to
            // 0.5 for reel 5.
            switch (reelNumber)
            {
                case 1:
                    trailDestination = new Vector3(2.83f, -1.3f, -1);
                    break;
                case 2:
                    trailDestination = new Vector3(2.25f, -1.3f, -1);
                    break;
                case 3:
                    trailDestination = new Vector3(1.67f, -1.3f, -1);
                    break;
                case 4:
                    trailDestination = new Vector3(1.08f, -1.3f, -1);
                    break;
                case 5:
                    trailDestination = new Vector3(0.5f, -1.3f, -1);
                    break;
            }
        }

        void AnimateReSpinAmount(int amount)
        {
            if (amount == 0)
            {
                respinAmount.sprite = amountSprites[amount];
            }
            else
            {
                respinAmount.sprite = amountSprites[amount];
            }
        }

        /// <summary>
        /// The amount indexes amountSprites directly in every branch, so it must lie within that
        /// array; for example, 2 shows amountSprites[2].
        /// </summary>
        public void SetRespinAmount(int amount)
        {
            if (amount == 0)
            {
                respinAmount.sprite = amountSprites[0];
            }
            switch (amount)
            {
                case 0:
                    AnimateReSpinAmount(amount);
                    break;
                case 1:
                    AnimateReSpinAmount(amount);
                    break;
                case 2:
                    AnimateReSpinAmount(amount);
                    break;
                case 3:
                    AnimateReSpinAmount(amount);
                    break;
                default:
                    respinAmount.sprite = amountSprites[amount];
                    Debug.Log("Amount: " + amount);
                    break;
            }
        }

        /// <summary>
        /// Timeline from the start: glow and lock at 0 s, wild at 1 s, eagle animation at 3 s,
        /// trail flight over 4 to 5 s, respin amount at 5 s, trail and glow off at 6 s. The wild
        /// and the lock stay on afterwards.
        /// </summary>
        public IEnumerator AnimateTrailPos(int amount)
        {
            trailEffect.transform.localPosition = defaultTrailPos;
            ActiveReelGlow(true);
            isLocked = true;
            yield return new WaitForSeconds(1f);
            ActiveWildObject(true);
            yield return new WaitForSeconds(2f);
            if (eagleObject != null)
            {
                // Playing "None" first resets the armature, so the main clip restarts from the
                // beginning.
                eagleObject.animation.Play("None", -1);
                audioManager.PlayWildAnimateSfx();
                eagleObject.animation.Play("animtion0", 1);
            }
            yield return new WaitForSeconds(1f);
            trailParentObject.SetActive(true);
            LeanTween.moveLocal(trailEffect, trailDestination, 1f);
            yield return new WaitForSeconds(1f);
            ActiveRespinAmountObject();
            SetRespinAmount(amount);
            yield return new WaitForSeconds(1f);
            trailParentObject.SetActive(false);
            ActiveReelGlow(false);
        }

        /// <summary>
        /// Shows or hides by scale rather than by active state: 0.3 when shown, zero when hidden.
        /// </summary>
        public void ActiveRespinAmountObject(bool isActive = true)
        {
            if (isActive)
            {
                respinObject.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            }
            else
            {
                respinObject.transform.localScale = Vector3.zero;
            }
        }

        public void ActiveReelGlow(bool isActive = true)
        {
            if (isActive)
            {
                // The light-beam sound plays on each turn-on, including the calls from both
                // coroutines.
                audioManager.PlayLightBeamSfx();
            }
            reelGlow.SetActive(isActive);
        }

        public void ActiveReelDarkBlue(bool isActive = true)
        {
            reelDarkBlue.SetActive(isActive);
        }

        public void ActiveWildObject(bool isActive = true)
        {
            wildObject.SetActive(isActive);
            // Hiding the wild also clears the lock, so isRaReelLock goes false only through this
            // call or Awake.
            if (!isActive)
            {
                isLocked = false;
                wildObject.transform.localScale = Vector3.zero;
            }
            else
            {
                wildObject.transform.localScale = Vector3.one;
                eagleObject.animation.Play("None", -1);
                audioManager.PlayWildAppearSfx();
            }
        }

        public bool isRaReelLock() { return isLocked; }

        public void SetMaskImage(int row, int symNum)
        {
            ResetMaskImage();

            // Row r maps to mask index 3 - r, so rows 0 to 3 map to indexes 3 to 0. Icon 201 uses
            // highPay201, and any other value uses highPay202.
            if (symNum == 201)
                maskImages[3 - row].overrideSprite = highPay201;
            else
                maskImages[3 - row].overrideSprite = highPay202;
        }

        /// <summary>
        /// Runs for 3.2 seconds in all; the mask shows for 1.7 s, and the glow stays on for 1 s
        /// after the mask hides.
        /// </summary>
        public IEnumerator StartMaskAnimation()
        {
            ActiveReelGlow(true);
            yield return new WaitForSeconds(0.5f);

            maskHolderObject.SetActive(true);
            // Requires an Animator on the mask holder with a state named "HighPaySym".
            maskHolderObject.GetComponent<Animator>().Play("HighPaySym");
            yield return new WaitForSeconds(1.7f);

            ResetMaskImage();
            yield return new WaitForSeconds(1f);
            ActiveReelGlow(false);
        }
        #endregion
        #region General Functions

        public void ResetMaskImage()
        {
            maskHolderObject.SetActive(false);
        }

        public void Reset()
        {
            // Returns the trail to its recorded start without touching its parent's active state.
            trailEffect.transform.localPosition = defaultTrailPos;
        }
        #endregion

    }
}
