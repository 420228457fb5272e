/*
 * Runs a wheel-based jackpot bonus. InitializeJackpot opens the screen and fades the wheel in
 * after 2.5 seconds. Each spin press asks jackpotHandler for a tier, rotates the wheel to one of
 * that tier's three angles, and then calls RevealAProgressMedal. That method advances the
 * handler's per-tier counter, plays effects on a fixed timeline and re-arms the button unless a
 * win is reported. VerifyIfWinJackpotGame starts once the returned time has elapsed. On a win,
 * DoJackpotWinHandler plays the win animation, and its exit callback restores the hidden state
 * that Awake sets up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Component;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room1000JackpotGame : JackpotGameManager, ILanguageManager
    {
        public GameObject progressItem;
        public GameObject wheelContainer;
        /// <summary>
        /// Wheel images start at alpha 0 and fade in when InitializeJackpot's delay ends. Their RGB
        /// values are kept and only alpha changes.
        /// </summary>
        public GameObject[] wheelObjects;

        [Header("Shake Effect")]
        public float shakeX = -0.01f, shakeY = 0.01f, shakeTime = 0.2f;

        public GameObject spinBtn, wheel;
        public GameObject[] progress;
        public GameObject[] borderAnimationObj;
        public GameObject dividerObj;

        /// <summary>
        /// ChangeLanguage uses the CN variants for the CN locale and the EN variants for every
        /// other locale.
        /// </summary>
        public Sprite spinCN, spinEN, wheelCN, wheelEN;
        /// <summary>
        /// progressCN and progressEN are read at the same index as progress, so each needs at least
        /// as many entries as progress.
        /// </summary>
        public Sprite[] progressCN, progressEN;
        public Sprite hightlightspinBtnCN, hightlightspinBtnEN;

        public Sprite spriteGrand, spriteMajor, spriteMinor, spriteMini;
        /// <summary>
        /// Medal slots per tier, filled in order by jackpotHandler's counters. ResetGemStatus reads
        /// the major, minor and mini arrays at gemGrand's indices, so they must be at least as long
        /// as gemGrand.
        /// </summary>
        public GameObject[] gemGrand, gemMajor, gemMinor, gemMini;


        /// <summary>
        /// Effect prefabs. PlayParticleEffect instantiates a copy under a target object and
        /// destroys it two seconds later, so the prefab itself is never played.
        /// </summary>
        public GameObject grandFlareEffect, majorFlareEffect, minorFlareEffect,miniFlareEffect;
        public GameObject grandImbueEffect, majorImbueEffect, minorImbueEffect,miniImbueEffect;

        public GameObject highlightObject,gem;

        public AudioClip wheelSpinSfx, gemCollectedSfxAudioClip, wheelResult, spinPressSfx, spinEnableSfx;

        public SM_RotateManager[] borderRotation;

        public GameObject smokeparticle;

        //degree setting for arrow ptr

        int[] angleMini = new int[] { 120, 240,360 };
        /// <summary>
        /// Each tier owns three angles 120 degrees apart, and the tiers are offset by 30 degrees.
        /// The twelve stops therefore run 30 grand, 60 major, 90 minor, 120 mini, 150 grand, and so
        /// on up to 360 mini.
        /// </summary>
        int[] angleMinor = new int[] { 90, 210, 330 };
        int[] angleMajor = new int[] { 60, 180, 300 };
        int[] angleGrand = new int[] { 30, 150, 270 };


        /// <summary>
        /// Shared helper for the alpha fades used throughout. Its completion callbacks are what
        /// make the spin button interactable again.
        /// </summary>
        ValbeTia.Utils.SpriteUtility setSpriteUtility = new ValbeTia.Utils.SpriteUtility();

        /// <summary>
        /// Hides and resets everything before base.Awake runs. It then sets the alpha of the
        /// central gem, background and wheel images to zero so InitializeJackpot can fade them in.
        /// Finally it registers this instance with LanguageManager as an ILanguageManager.
        /// </summary>
        protected override void Awake()
        {
            jackpotAnimation.SetActive(false);
            jackpotGame.SetActive(false);
            TweenHighlightObjectColor(false);
            ResetGemStatus();

            base.Awake();

            gem.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            jackpotBackground.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            progressItem.SetActive(false);
            for (int i = 0; i < wheelObjects.Length; i++)
            {
                wheelObjects[i].GetComponent<Image>().color = new Color(wheelObjects[i].GetComponent<Image>().color.r, wheelObjects[i].GetComponent<Image>().color.g, wheelObjects[i].GetComponent<Image>().color.b, 0f);
            }
            wheelContainer.SetActive(false);

            ValbeTia.Utils.LanguageManager.Register(this);
        }


        protected override void OnEnable()
        {
            IsAutoRotation(true);


            smokeparticle.SetActive(false);
            // Places the jackpot layer at z -1050 each time it is enabled.
            transform.localPosition = new Vector3(0, 0, -1050);

            // OnDisable removes this listener, so re-enabling does not stack duplicate handlers on
            // the button.
            spinBtn.GetComponent<Button>().onClick.AddListener(WheelSpinAnimation);
            // Starts an endless scale pulse between 1 and 1.03 on the divider, with two-second
            // halves and no rotation. OnDisable cancels it.
            ScaleAnimation(dividerObj,1.03f, false, true, false);

            base.OnEnable();
        }

        protected override void OnDisable()
        {
            spinBtn.GetComponent<Button>().onClick.RemoveListener(WheelSpinAnimation);
            LeanTween.cancel(dividerObj);
            base.OnDisable();
        }
        void WheelSpinAnimation()
        {


            // Keeps the LeanTween id of the shake so the spin's completion can cancel just that
            // tween.
            int ShakeTween =0;
            // Moves jackpotGame by (shakeX, shakeY) from its current world position and restarts
            // from the beginning on each loop. The completion handler later puts the object back
            // at local zero.
            ShakeTween= LeanTween.move(jackpotGame, new Vector3(jackpotGame.transform.position.x + shakeX, jackpotGame.transform.position.y + shakeY, jackpotGame.transform.position.z), shakeTime)
                .setLoopClamp().id;


            // Border pulses stop during the spin and start again when RevealAProgressMedal runs.
            IsAutoRotation(false);


            smokeparticle.SetActive(true);

            audioManager.PlaySfx(spinPressSfx);

            setSpriteUtility.SetTransparency(spinBtn.transform.Find("buttondown").GetComponent<Image>(), 0, 0.5f, delegate {

                LeanTween.cancel(spinBtn.transform.Find("buttondown").gameObject);
            });

            // The tier is chosen before the wheel moves, so the rotation only animates a result
            // that is already decided.
            var type = jackpotHandler.PickOneFromTheGame();
            var tagetAngle = TargetAngleSpin(type);
            // The button stays disabled until EnableSpinButton or ResetGemStatus re-enables it
            // when a buttondown fade completes.
            spinBtn.GetComponent<Button>().interactable = false;
            audioManager.PlaySfx(wheelSpinSfx);
            spinBtn.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);

            // Adds five full backward turns to the target angle over five seconds. Example: tier 2
            // with random index 1 gives 210, so the wheel rotates to 210 - 1800 = -1590 degrees,
            // the same heading as 210.
            LeanTween.rotateZ(wheel, tagetAngle + (-360 * 5), 5f).setEase(LeanTweenType.easeOutCirc).setOnComplete(delegate ()
            {
                float reward = 1;


                //Stop shake Animation for jackpot
                if (ShakeTween != 0)
                {
                    LeanTween.cancel(ShakeTween);
                }


                // reward / 2 is passed as the delay argument, and the reveal returns a fixed 7
                // seconds, so the win check starts after 1 + 7 = 8 seconds.
                float revealTime = RevealAProgressMedal(type, reward / 2);
                jackpotGame.transform.localPosition = Vector3.zero;

                StartCoroutine(VerifyIfWinJackpotGame(reward + revealTime));



            });
        }
        /// <summary>
        /// Maps a tier (0 grand, 1 major, 2 minor, 3 mini) to one of its three angles. Random.Range
        /// with int bounds excludes the upper bound, so index 0, 1 or 2 is picked. Any other tier
        /// value returns 0.
        /// </summary>
        int TargetAngleSpin(int jackpotType)
        {
            var targetAngle = 0;
            switch (jackpotType)
            {
                case 0:
                    targetAngle = angleGrand[UnityEngine.Random.Range(0, 3)];
                    break;
                case 1:
                    targetAngle = angleMajor[UnityEngine.Random.Range(0, 3)];
                    break;
                case 2:
                    targetAngle = angleMinor[UnityEngine.Random.Range(0, 3)];
                    break;
                case 3:
                    targetAngle = angleMini[UnityEngine.Random.Range(0, 3)];
                    break;
            }
            Debug.Log("Jackpot type: " + jackpotType 
                + "\ntarget Angle: " + targetAngle) ;
            return targetAngle;
        }
       
        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // With nothing to play, the callback runs at once and no state changes, so the caller
            // still gets its completion when no jackpot was won.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                if (onFinishedAction != null)
                    onFinishedAction();
                return;
            }

            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            onCompleteAction = onFinishedAction;
            
            // The type, amount and callback are stored before PrepareJackpotGame, so the win
            // handler can use them later.
            PrepareJackpotGame(jackpotType, 12, 3);
            PlayJackpotBGM();

            jackpotBackground.SetActive(true);

            setSpriteUtility.SetTransparency(jackpotBackground.GetComponent<Image>(), 1, 1f, null);

            jackpotGame.SetActive(true);


            // This delayed call is bound to this GameObject, the same object that LeanTween.cancel
            // targets in RevealAProgressMedal.
            LeanTween.delayedCall(this.gameObject, 2.5f, delegate ()
            {
                progressItem.SetActive(true);
                wheelContainer.SetActive(true);


                for (int i = 0; i < wheelObjects.Length; i++)
                {
                    setSpriteUtility.SetTransparency(wheelObjects[i].GetComponent<Image>(), 1, 1f, null);
                }
            });
        }

        protected override void DoJackpotWinHandler()
        {
            // The exit callback is set before the animation is activated, so it is in place
            // whenever the win animation ends.
            var aniHandler = jackpotAnimation.GetComponent<JackpotWinAnimationRoom1000>();


            // Mirrors Awake's setup. It hides the game, restores default audio and adds the win to
            // the total display. It then makes the gems, highlight, background and wheel
            // transparent again so the next InitializeJackpot starts from the same state.
            aniHandler.SetCallBackOnExit(delegate ()
            {
                Debug.Log("Run the call back on exit");
                jackpotGame.SetActive(false);
                jackpotBackground.SetActive(false);
                audioManager.StopAudioSourceBGM();
                audioManager.EnterDefault();
                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);
                ResetGemStatus();
                IsAutoRotation(false);

                jackpotAnimation.SetActive(false);
                jackpotGame.SetActive(false);


                TweenHighlightObjectColor(false);

                gem.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
                jackpotBackground.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
                progressItem.SetActive(false);
                for (int i = 0; i < wheelObjects.Length; i++)
                {
                    wheelObjects[i].GetComponent<Image>().color = new Color(wheelObjects[i].GetComponent<Image>().color.r, wheelObjects[i].GetComponent<Image>().color.g, wheelObjects[i].GetComponent<Image>().color.b, 0f);
                }
                wheelContainer.SetActive(false);
            });

            aniHandler.ActivateJackpotAnimation(jackpotType, jackpotWinAmount, onCompleteAction);
        }

        /// <summary>
        /// Makes every medal transparent and fades the buttondown image in over 0.5 seconds. The
        /// button becomes interactable only when that fade completes.
        /// </summary>
        void ResetGemStatus()
        {
            for (int i = 0; i < gemGrand.Length; i++)
            {
                gemGrand[i].GetComponent<Image>().color = new Color(1, 1, 1, 0f);
                gemMajor[i].GetComponent<Image>().color = new Color(1, 1, 1, 0f);
                gemMinor[i].GetComponent<Image>().color = new Color(1, 1, 1, 0f);
                gemMini[i].GetComponent<Image>().color = new Color(1, 1, 1, 0f);

            }
            disableIceBlockObject.SetActive(false);
            setSpriteUtility.SetTransparency(spinBtn.transform.Find("buttondown").GetComponent<Image>(), 1, 0.5f, delegate {
                spinBtn.GetComponent<Button>().interactable = true;
                LeanTween.cancel(spinBtn.transform.Find("buttondown").gameObject);
            });
            
            spinBtn.GetComponent<Image>().color = new Color(1f, 1, 1);
        }

        void EnableSpinButton()
        {

            // Once jackpotHandler reports a win, the button stays disabled, so no further spin can
            // start.
            if (!jackpotHandler.isWin())
            {

                spinBtn.GetComponent<Image>().color = new Color(1f, 1, 1);
                setSpriteUtility.SetTransparency(spinBtn.transform.Find("buttondown").GetComponent<Image>(), 1, 0.2f, delegate {
                    spinBtn.GetComponent<Button>().interactable = true;
                    LeanTween.cancel(spinBtn.transform.Find("buttondown").gameObject);
                });
            }
        }

        /// <summary>
        /// Returns how long the appearance takes: 0 when the gem is shown at once, 1.5 seconds when
        /// it fades in.
        /// </summary>
        float GemAppearAnimation(GameObject gem, bool skipAnimation = false)
        {
            float totalTime = 0;

            if (skipAnimation)
            {
                gem.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);
            }
            else
            {
                setSpriteUtility.SetTransparency(gem.GetComponent<Image>(), 1, 1f);
                totalTime = 1.5f;
            }

            return totalTime;
        }

        void TweenHighlightObjectColor(bool tween)
        {
            if (tween)
            {
                // Ping-pongs the highlight alpha between 0 and 0.5 with one-second legs, until the
                // false branch cancels it and clears it to transparent.
                LeanTween.value(highlightObject, HighlightObjectAlhpa, 0f, 0.5f, 1f).setLoopPingPong();
            }
            else
            {
                LeanTween.cancel(highlightObject);
                highlightObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            }
        }

        /// <summary>
        /// Follows a fixed timeline measured from the call. At 0 s the flare and the central gem
        /// appear. At 2 s the highlight starts and the tier's medal slot fills. At 5 s the central
        /// gem fades and the spin button is re-armed. The returned 7 seconds is longer than this
        /// timeline.
        /// </summary>
        protected float RevealAProgressMedal(int jackpotType, float timeDelayToShowAMedal = 0)
        {

            GameObject targetMedal = null;
            GameObject targetFlareEffect = null;
            GameObject targetImbueEffect = null;
            Color textColor;
            switch (jackpotType)
            {
                case 0:
                    // Post-increment picks the next empty slot and advances the handler's counter.
                    // For example, with grand at 0 this fills gemGrand[0] and leaves grand at 1.
                    // Each tier array needs a slot for every reveal of that tier before a win.
                    targetMedal = gemGrand[jackpotHandler.grand++];
                    targetFlareEffect = grandFlareEffect;
                    targetImbueEffect = grandImbueEffect;
                    gem.GetComponent<UnityEngine.UI.Image>().sprite = spriteGrand;
                    ColorUtility.TryParseHtmlString("#FF9200FF", out textColor);
                    break;
                case 1:
                    targetMedal = gemMajor[jackpotHandler.major++];
                    targetFlareEffect = majorFlareEffect;
                    targetImbueEffect = majorImbueEffect;
                    gem.GetComponent<Image>().sprite = spriteMajor;
                    ColorUtility.TryParseHtmlString("#D900FFFF", out textColor);

                    break;
                case 2:
                    targetMedal = gemMinor[jackpotHandler.minor++];
                    targetFlareEffect = minorFlareEffect;
                    targetImbueEffect = minorImbueEffect;
                    gem.GetComponent<UnityEngine.UI.Image>().sprite = spriteMinor;
                    ColorUtility.TryParseHtmlString("#00A5FFFF", out textColor);


                    break;
                case 3:
                    targetMedal = gemMini[jackpotHandler.mini++];
                    targetFlareEffect = miniFlareEffect;
                    targetImbueEffect = miniImbueEffect;
                    gem.GetComponent<UnityEngine.UI.Image>().sprite = spriteMini;
                    ColorUtility.TryParseHtmlString("#00FF29FF", out textColor);


                    break;
            }

            // Cancels every tween and delayed call bound to this GameObject, including those
            // queued by PlayParticleEffect and InitializeJackpot, before the new ones are
            // scheduled below.
            LeanTween.cancel(this.gameObject);
            smokeparticle.SetActive(false);
            IsAutoRotation(true);
            PlayParticleEffect(targetFlareEffect,gem);
            GemAppearAnimation(gem);
            // With rotation on and no loop, the gem pulses to 1.2 and back in one-second halves.
            // This continues until its 180-degree, five-second turn ends and cancels all tweens on
            // the gem.
            ScaleAnimation(gem, 1.2f, false, false);

            gem.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);
            audioManager.PlaySfx(gemCollectedSfxAudioClip);
            LeanTween.delayedCall(this.gameObject, 2, delegate () {
                audioManager.PlaySfx(wheelResult);
                TweenHighlightObjectColor(true);
                PlayParticleEffect(targetImbueEffect, targetMedal);
                GemAppearAnimation(targetMedal);
                setSpriteUtility.SetTransparency(gem.GetComponent<Image>(), 1, 0.5f);

            });

            LeanTween.delayedCall(this.gameObject, 5, delegate () {
                audioManager.PlaySfx(spinEnableSfx);
                setSpriteUtility.SetTransparency(gem.GetComponent<Image>(), 0, 0.5f);
                EnableSpinButton();
                TweenHighlightObjectColor(false);
            });
                return 7f;

        }

        /// <summary>
        /// The copy is parented under the target with zero local offset, so the effect follows that
        /// object. The null check in the cleanup covers a copy that Unity has already destroyed,
        /// which compares equal to null.
        /// </summary>
        void PlayParticleEffect(GameObject particleObjInstantiate, GameObject parentGameObject)
        {

            var tempObj = Instantiate(particleObjInstantiate);
            tempObj.gameObject.transform.SetParent(parentGameObject.transform);
            tempObj.transform.localPosition = Vector3.zero;
            tempObj.GetComponentInChildren<ParticleSystem>().Play();

            LeanTween.delayedCall(this.gameObject, 2, delegate () {
                if (tempObj != null)
                {
                    DestroyObject(tempObj);
                }
            });
        }

        void HighlightObjectAlhpa(float value)
        {
            highlightObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, value);
        }

        float RoundUpRatio(float ratio)
        {
            // Rounds to two decimals: 0.456 becomes 45.6, rounds to 46, and returns 0.46.
            ratio = Mathf.Round(ratio * 100) / 100;
            return ratio;
        }


        public void ChangeLanguage(ValbeTia.Utils.LanguageData data)
        {

            // Only the CN locale gets the CN sprites. Every other locale falls back to the EN
            // sprites.
            if (data.localeCode == ValbeTia.Utils.LocaleCode.CN)
            {
                spinBtn.GetComponent<Image>().sprite = spinCN;
                wheel.GetComponent<Image>().sprite = wheelCN;
                spinBtn.transform.Find("buttondown").GetComponentInChildren<Image>().sprite = hightlightspinBtnCN;
                for (int i = 0; i < progress.Length; i++)
                {
                    progress[i].GetComponent<Image>().sprite = progressCN[i];
                }

            }
            else
            {
                spinBtn.GetComponent<Image>().sprite = spinEN;
                wheel.GetComponent<Image>().sprite = wheelEN;
                spinBtn.transform.Find("buttondown").GetComponentInChildren<Image>().sprite = hightlightspinBtnEN;
                for (int i = 0; i < progress.Length; i++)
                {
                    progress[i].GetComponent<Image>().sprite = progressEN[i];
                }
            }
        }

        //GEM Animation
        void ScaleAnimation(GameObject gem, float maxSize, bool isMaxSize, bool isLoop , bool isRotate= true)
        {
      
            // Alternates between maxSize and 1 by flipping isMaxSize and recursing from each scale
            // tween's completion. For maxSize 1.02 in loop mode, the object scales to 1.02 over 2
            // seconds, back to 1 over 2 seconds, and repeats.
            Vector3 targetSize;

            if (!isMaxSize)
            {
                targetSize = new Vector3(maxSize, maxSize, maxSize);
                isMaxSize = true;
            }
            else
            {
                targetSize = new Vector3(1f, 1f, 1f);
                isMaxSize = false;
            }



            if (isLoop)
            {
                // Each loop half first cancels all tweens on the object, then starts a fresh scale
                // and, if requested, a fresh 10-degree rotation, so tweens never pile up across
                // cycles.
                LeanTween.cancel(gem);
                LeanTween.scale(gem, targetSize, 2).setOnComplete(delegate () {
                    ScaleAnimation(gem, maxSize, isMaxSize, isLoop, isRotate);
                });
                if (isRotate)
                    LeanTween.rotateAround(gem, Vector3.back, 10f, 5f).setLoopClamp();

            }
            else
            {
                // Without the loop flag the scale still recurses, with one-second halves. Only the
                // rotation's completion, which cancels everything on the object, ends it.
                if (isRotate)
                {
                     LeanTween.rotateAround(gem, Vector3.back, 180f, 5f).setOnComplete(delegate ()
                     {
                         LeanTween.cancel(gem);
                     });
                }
                       

                LeanTween.scale(gem, targetSize, 1).setOnComplete(delegate () {
                    ScaleAnimation(gem, maxSize, isMaxSize, isLoop, isRotate);
                });

            }
        }

        /// <summary>
        /// Passing true starts the looping pulse with rotation on every border object. Passing
        /// false cancels all tweens on them, leaving them at whatever scale and angle they had
        /// reached.
        /// </summary>
        void IsAutoRotation(bool isautoRotate)
        {
            if (isautoRotate)
            {
                foreach (var item in borderAnimationObj)
                {
                    ScaleAnimation(item, 1.02f, false, true);

                }

            }
            else
            {
                foreach (var item in borderAnimationObj)
                {
                    LeanTween.cancel(item);

                }
            }
        }
    }
}
